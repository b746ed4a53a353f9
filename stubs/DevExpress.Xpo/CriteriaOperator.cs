// Replacement for the control suite's data layer: criteria in its text form, turned into an SQL
// condition whose values are parameters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DevExpress.Xpo;

namespace DevExpress.Data.Filtering
{
    /// <summary>
    /// Comparisons of properties with values, joined with and, or, not and parentheses, e.g.
    /// "[Grupa.Id]=2 or [Grupa.Id]=5" or "Grupa=?" with the value given. A property is [Name] or Name;
    /// Reference.Key names the key of a referenced object, which is the reference's own column.
    /// </summary>
    public class CriteriaOperator
    {
        private static readonly Regex symbol = new Regex(@"\G\s*(?:\[(?<wl>[^\]]+)\]|(?<par>\?)|'(?<tekst>(?:[^']|'')*)'|(?<liczba>\d+(?:\.\d+)?)|(?<op><>|<=|>=|=|<|>|\(|\))|(?<wl>[^\W\d][\w.]*))");

        private readonly List<Match> symbole = new List<Match>();
        private readonly object[] wartosci;

        private CriteriaOperator(string criteria, object[] parameters)
        {
            int Pozycja = 0;
            // Parsing here only cuts the text into symbols and does not check that they form an
            // expression, so unbalanced parentheses pass. Text that matches no symbol throws
            // FormatException rather than the library's CriteriaParserException.
            while (Pozycja < criteria.TrimEnd().Length)
            {
                Match Symbol = symbol.Match(criteria, Pozycja);
                if (!Symbol.Success)
                {
                    throw new FormatException("Błąd w kryteriach na pozycji " + Pozycja + ": " + criteria);
                }
                symbole.Add(Symbol);
                Pozycja += Symbol.Length;
            }
            wartosci = parameters;
        }

        public static CriteriaOperator Parse(string criteria, params object[] parameters)
        {
            return new CriteriaOperator(criteria, parameters);
        }

        internal string NaSql(OpisKlasy Opis, List<object> Wartosci)
        {
            List<string> Sql = new List<string>();
            int Parametr = 0;
            foreach (Match Symbol in symbole)
            {
                string Wlasciwosc = Symbol.Groups["wl"].Value;
                if (new[] { "and", "or", "not" }.Contains(Wlasciwosc.ToLowerInvariant()))
                {
                    Sql.Add(Wlasciwosc.ToUpperInvariant());
                }
                else if (Symbol.Groups["wl"].Success)
                {
                    Sql.Add("[" + Kolumna(Opis, Wlasciwosc) + "]");
                }
                else if (Symbol.Groups["op"].Success)
                {
                    Sql.Add(Symbol.Groups["op"].Value);
                }
                else
                {
                    Wartosci.Add(Symbol.Groups["par"].Success ? wartosci[Parametr++]
                        : Symbol.Groups["tekst"].Success ? Symbol.Groups["tekst"].Value.Replace("''", "'")
                        : Liczba(Symbol.Groups["liczba"].Value));
                    Sql.Add("@p" + (Wartosci.Count - 1));
                }
            }
            return string.Join(" ", Sql);
        }

        private static object Liczba(string Tekst)
        {
            return long.TryParse(Tekst, NumberStyles.None, CultureInfo.InvariantCulture, out long Calkowita) ? Calkowita : (object)double.Parse(Tekst, CultureInfo.InvariantCulture);
        }

        private static string Kolumna(OpisKlasy Opis, string Sciezka)
        {
            string[] Czesci = Sciezka.Split('.');
            // Only a column, the key or Reference.Key is accepted. Longer paths, and words the
            // real parser knows as functions or operators, such as IsNull or In, throw
            // NotSupportedException when the SQL is built.
            PropertyInfo Wlasciwosc = Opis.Kolumny.Concat(new[] { Opis.Klucz }).FirstOrDefault(p => p.Name == Czesci[0]);
            if (Wlasciwosc == null || Czesci.Length > 2
                || Czesci.Length == 2 && !(OpisKlasy.JestReferencja(Wlasciwosc) && OpisKlasy.Dla(Wlasciwosc.PropertyType).Klucz.Name == Czesci[1]))
            {
                throw new NotSupportedException("Nieobsługiwana właściwość w kryteriach: " + Sciezka);
            }
            return Wlasciwosc.Name;
        }
    }
}
