namespace Alvitia.DoseConverter
{
    using System.Collections.Generic;

    /// <summary>
    /// The codes that the validator and the text generator compare against.
    /// </summary>
    public static class CodingSystems
    {
        public class Code
        {
            internal Code(string v, string dn)
            {
                this.V = v;
                this.DN = dn;
            }

            public string V { get; private set; }
            public string DN { get; private set; }
        }

        public static class TimeUnit
        {
            /// <summary>
            /// The unit code of days in PQ.U.
            /// </summary>
            public static readonly Code Day = new Code("d", "dag");
        }

        public static class DoseresEtter
        {
            /// <summary>
            /// The valid "doseres etter" codes: a short list of this library's, not a whole code set.
            /// </summary>
            public static readonly IList<Code> All = new List<Code>
            {
                new Code("1", "INR-verdi"),
                new Code("2", "Blodsukkerverdi"),
                new Code("3", "Legens anvisning"),
            };
        }
    }
}
