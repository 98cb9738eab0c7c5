// Part of the SQL Server stand-in: turns the T-SQL that the program sends into SQLite's dialect.
// TOP n -> LIMIT n, ~(bit) -> 1-(bit), '+' next to a string -> '||', CAST(x AS numeric(p,s)) ->
// x printed with s decimals, CONVERT(varchar, date, style) -> strftime, GETDATE() -> local time,
// ISNULL -> IFNULL, N'..' -> '..', and IDENTITY key columns in CREATE TABLE -> AUTOINCREMENT.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public static class SqlTranslator
    {
        private enum Kind { Word, Str, Num, Space, Punct, Bracket }

        private struct Token
        {
            public Kind Kind;
            public string Text;
            public Token(Kind kind, string text) { Kind = kind; Text = text; }
            public bool Is(string text) => string.Equals(Text, text, StringComparison.OrdinalIgnoreCase);
        }

        public static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"\b(int|bigint)\s+(NOT\s+NULL\s+)?IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+NOT\s+NULL)?\s+PRIMARY\s+KEY",
                "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
            List<Token> tokens = Tokenize(sql);
            return Emit(tokens, 0, tokens.Count);
        }

        /// <summary>Names of the @parameters that the SQL uses, outside strings.</summary>
        public static List<string> ParameterNames(string sql)
        {
            List<string> names = new List<string>();
            foreach (Token t in Tokenize(sql))
            {
                if (t.Kind == Kind.Word && t.Text.StartsWith("@") && !t.Text.StartsWith("@@") && !names.Contains(t.Text))
                    names.Add(t.Text);
            }
            return names;
        }

        private static List<Token> Tokenize(string s)
        {
            List<Token> list = new List<Token>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                    list.Add(new Token(Kind.Space, s.Substring(start, i - start)));
                }
                else if (c == '-' && i + 1 < s.Length && s[i + 1] == '-')
                {
                    while (i < s.Length && s[i] != '\n') i++;
                    list.Add(new Token(Kind.Space, " "));
                }
                else if (c == '\'')
                {
                    i++;
                    while (i < s.Length)
                    {
                        if (s[i] == '\'')
                        {
                            if (i + 1 < s.Length && s[i + 1] == '\'') { i += 2; continue; }
                            i++;
                            break;
                        }
                        i++;
                    }
                    list.Add(new Token(Kind.Str, s.Substring(start, i - start)));
                }
                else if (c == '[')
                {
                    while (i < s.Length && s[i] != ']') i++;
                    i = Math.Min(i + 1, s.Length);
                    list.Add(new Token(Kind.Bracket, s.Substring(start, i - start)));
                }
                else if (char.IsDigit(c))
                {
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    list.Add(new Token(Kind.Num, s.Substring(start, i - start)));
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$')) i++;
                    list.Add(new Token(Kind.Word, s.Substring(start, i - start)));
                }
                else
                {
                    i++;
                    list.Add(new Token(Kind.Punct, c.ToString()));
                }
            }
            return list;
        }

        private static int NextSolid(List<Token> t, int i, int end)
        {
            while (i < end && t[i].Kind == Kind.Space) i++;
            return i;
        }

        private static int PrevSolid(List<Token> t, int i, int start)
        {
            while (i >= start && t[i].Kind == Kind.Space) i--;
            return i;
        }

        private static int Matching(List<Token> t, int open, int end)
        {
            int depth = 0;
            for (int i = open; i < end; i++)
            {
                if (t[i].Text == "(") depth++;
                else if (t[i].Text == ")" && --depth == 0) return i;
            }
            return end - 1;
        }

        /// <summary>Splits the tokens between the parentheses at top-level commas.</summary>
        private static List<(int, int)> Args(List<Token> t, int open, int close)
        {
            List<(int, int)> args = new List<(int, int)>();
            int depth = 0, start = open + 1;
            for (int i = open + 1; i < close; i++)
            {
                if (t[i].Text == "(") depth++;
                else if (t[i].Text == ")") depth--;
                else if (t[i].Text == "," && depth == 0) { args.Add((start, i)); start = i + 1; }
            }
            args.Add((start, close));
            return args;
        }

        private static string Emit(List<Token> t, int start, int end)
        {
            StringBuilder sb = new StringBuilder();
            Stack<string> limits = new Stack<string>();
            limits.Push(null);
            for (int i = start; i < end; i++)
            {
                Token tok = t[i];
                if (tok.Kind == Kind.Word)
                {
                    int next = NextSolid(t, i + 1, end);
                    bool call = next < end && t[next].Text == "(";
                    if (tok.Is("select"))
                    {
                        sb.Append(tok.Text);
                        int j = next;
                        bool distinct = j < end && t[j].Is("distinct");
                        if (distinct) j = NextSolid(t, j + 1, end);
                        // TOP is moved to a LIMIT written at the closing parenthesis of the
                        // enclosing subquery, at a ';', or at the end of the text. For example,
                        // SELECT TOP 5 a FROM t becomes SELECT a FROM t LIMIT 5, where SQL Server
                        // keeps TOP beside SELECT.
                        if (j < end && t[j].Is("top"))
                        {
                            int k = NextSolid(t, j + 1, end);
                            string n;
                            if (t[k].Text == "(") { int m = Matching(t, k, end); n = Emit(t, k + 1, m); k = m; }
                            else n = t[k].Text;
                            limits.Pop();
                            limits.Push(n);
                            sb.Append(distinct ? " DISTINCT " : " ");
                            i = k;
                        }
                        continue;
                    }
                    if (tok.Is("N") && i + 1 < end && t[i + 1].Kind == Kind.Str) continue;
                    if (call && (tok.Is("cast") || tok.Is("convert") || tok.Is("getdate") || tok.Is("isnull") || tok.Is("len")))
                    {
                        int close = Matching(t, next, end);
                        sb.Append(Function(tok, t, next, close));
                        i = close;
                        continue;
                    }
                    sb.Append(tok.Text);
                    continue;
                }
                // ~ before a parenthesis becomes 1-, which matches SQL Server's bitwise NOT only
                // for the bit values 0 and 1.
                if (tok.Text == "~" && NextSolid(t, i + 1, end) < end && t[NextSolid(t, i + 1, end)].Text == "(")
                {
                    sb.Append("1-");
                    continue;
                }
                // + becomes || only when the nearest non-space token on either side is a string
                // literal. Between two columns it stays +, which SQLite treats as numeric
                // addition, whereas SQL Server concatenates string columns.
                if (tok.Text == "+")
                {
                    int prev = PrevSolid(t, i - 1, start);
                    int next = NextSolid(t, i + 1, end);
                    if ((prev >= start && t[prev].Kind == Kind.Str) || (next < end && t[next].Kind == Kind.Str))
                    {
                        sb.Append("||");
                        continue;
                    }
                }
                if (tok.Text == "(") limits.Push(null);
                if (tok.Text == ")" && limits.Count > 1)
                {
                    string limit = limits.Pop();
                    if (limit != null) sb.Append(" LIMIT ").Append(limit).Append(' ');
                }
                if (tok.Text == ";" && limits.Count == 1 && limits.Peek() != null)
                {
                    sb.Append(" LIMIT ").Append(limits.Pop()).Append(' ');
                    limits.Push(null);
                }
                sb.Append(tok.Text);
            }
            while (limits.Count > 0)
            {
                string limit = limits.Pop();
                if (limit != null) sb.Append(" LIMIT ").Append(limit);
            }
            return sb.ToString();
        }

        private static string Function(Token name, List<Token> t, int open, int close)
        {
            List<(int, int)> args = Args(t, open, close);
            if (name.Is("getdate"))
                return "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";
            if (name.Is("isnull"))
                return "ifnull(" + Emit(t, open + 1, close) + ")";
            // SQL Server's LEN ignores trailing spaces, but SQLite's length counts them.
            if (name.Is("len"))
                return "length(" + Emit(t, open + 1, close) + ")";
            if (name.Is("convert"))
            {
                string type = Emit(t, args[0].Item1, args[0].Item2).Trim();
                string value = Emit(t, args[1].Item1, args[1].Item2);
                string style = args.Count > 2 ? Emit(t, args[2].Item1, args[2].Item2).Trim() : null;
                if (Regex.IsMatch(type, "char", RegexOptions.IgnoreCase) && style != null)
                {
                    // Only styles 20, 120, 23 and 108 become strftime. Any other style falls
                    // through to a plain text cast instead of SQL Server's formatting for that
                    // style.
                    switch (style)
                    {
                        case "20": case "120": return "strftime('%Y-%m-%d %H:%M:%S'," + value + ")";
                        case "23": return "strftime('%Y-%m-%d'," + value + ")";
                        case "108": return "strftime('%H:%M:%S'," + value + ")";
                    }
                }
                return Cast(value, type);
            }
            // CAST(x AS type): the AS at the top level splits value and type.
            int depth = 0;
            for (int i = open + 1; i < close; i++)
            {
                if (t[i].Text == "(") depth++;
                else if (t[i].Text == ")") depth--;
                else if (depth == 0 && t[i].Is("as"))
                    return Cast(Emit(t, open + 1, i), Emit(t, i + 1, close).Trim());
            }
            return "cast(" + Emit(t, open + 1, close) + ")";
        }

        private static string Cast(string value, string type)
        {
            Match m = Regex.Match(type, @"^(numeric|decimal)\s*\(\s*\d+\s*(,\s*(\d+)\s*)?\)$", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                string scale = m.Groups[3].Success ? m.Groups[3].Value : "0";
                // The result is text printed with the scale's decimals, so CAST(2.5 AS
                // numeric(5,2)) gives '2.50' as text, whereas SQL Server returns a numeric value.
                return "iif((" + value + ") is null,null,printf('%." + scale + "f'," + value + "))";
            }
            if (Regex.IsMatch(type, "char|text", RegexOptions.IgnoreCase))
                return "cast(" + value + " as text)";
            if (Regex.IsMatch(type, "int|bit", RegexOptions.IgnoreCase))
                return "cast(" + value + " as integer)";
            if (Regex.IsMatch(type, "float|real", RegexOptions.IgnoreCase))
                return "cast(" + value + " as real)";
            return "cast(" + value + " as " + type + ")";
        }
    }
}
