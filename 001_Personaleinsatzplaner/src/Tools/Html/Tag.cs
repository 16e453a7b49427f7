using System;
using System.Text;

namespace Tools.Html
{
    /// <summary>
    /// Writes the opening tag into the StringBuilder when created and the closing tag when
    /// disposed, so nested using blocks give nested markup. Everything after the first blank of
    /// the given text is kept as attributes: "td style=..." opens &lt;td style=...&gt; and closes
    /// &lt;/td&gt;. Void elements such as hr get no closing tag.
    /// </summary>
    public class Tag : IDisposable
    {
        private static readonly string[] leereElemente = { "area", "base", "br", "col", "hr", "img", "input", "link", "meta", "wbr" };

        private readonly StringBuilder sb;
        private readonly string name;
        private bool geschlossen;

        public Tag(StringBuilder sb, string tagMitAttributen)
        {
            this.sb = sb;
            var text = tagMitAttributen.Trim();
            int ende = text.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
            name = ende < 0 ? text : text.Substring(0, ende);
            sb.Append('<').Append(text).Append('>');
            geschlossen = Array.IndexOf(leereElemente, name.ToLowerInvariant()) >= 0;
        }

        public void Dispose()
        {
            if (geschlossen)
                return;
            geschlossen = true;
            sb.Append("</").Append(name).AppendLine(">");
        }
    }
}
