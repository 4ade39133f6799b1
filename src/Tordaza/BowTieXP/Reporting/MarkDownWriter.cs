using System;
using System.Drawing;
using System.Text.RegularExpressions;

using BowTieServer.Web.Shared.Wiki;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;

namespace Tordaza.BowTieXP.Reporting
{
    /// <summary>
    /// Writes the notes of an entity, kept as markdown, to a Word document: "#" headings (moved
    /// down by HeadingOffset levels), "-" or "*" bullets, "1." numbered items, blank lines between
    /// paragraphs, **bold**, *italic* and [text](link) links, resolved by the link resolver.
    /// </summary>
    public sealed class MarkDownWriter
    {
        /// <summary>
        /// Up to six "#" make a heading; a seventh is not matched, so such a line is written as a
        /// plain paragraph.
        /// </summary>
        private static readonly Regex Heading = new Regex(@"^(#{1,6})\s+(.*)$");
        private static readonly Regex Bullet = new Regex(@"^(\s*)[-*+]\s+(.*)$");
        private static readonly Regex Numbered = new Regex(@"^(\s*)\d+[.)]\s+(.*)$");
        /// <summary>
        /// "**" is tried before "*", so "**a**" is bold and not two italics. Matches never nest: a
        /// link inside bold text is written as literal bold text.
        /// </summary>
        private static readonly Regex Inline = new Regex(@"\*\*(?<bold>.+?)\*\*|\*(?<italic>[^*]+?)\*|\[(?<text>[^\]]*)\]\((?<link>[^)]*)\)|\[\[(?<wiki>[^\]]+)\]\]");

        private readonly DocxHelper docx;

        public MarkDownWriter(DocxHelper docx)
        {
            this.docx = docx;
        }

        /// <summary>
        /// Levels added to each heading: with 2, "#" is written as a third-level heading.
        /// </summary>
        public int HeadingOffset { get; set; }

        public void WriteMarkDown(string markDown, IWikiLinkResolver linkResolver)
        {
            if (string.IsNullOrEmpty(markDown)) return;
            bool inList = false;
            // Turning "\r\n" into "\n" first lets one split handle both kinds of line ending.
            foreach (string rawLine in markDown.Replace("\r\n", "\n").Split('\n'))
            {
                string line = rawLine.TrimEnd();
                Match heading = Heading.Match(line);
                Match bullet = Bullet.Match(line);
                Match numbered = Numbered.Match(line);
                // List items are tested first, so "- # x" is a bullet whose text starts with "#".
                // Consecutive item lines share one list until a line that is not an item ends it.
                if (bullet.Success || numbered.Success)
                {
                    Match item = bullet.Success ? bullet : numbered;
                    // Every two leading spaces go one list level deeper: 4 spaces give level 2 and
                    // 3 spaces give level 1. A tab counts as one character.
                    docx.SetListLvl(item.Groups[1].Value.Length / 2, bullet.Success ? ListMode.Bullet : ListMode.Numbered);
                    inList = true;
                    WriteInline(item.Groups[2].Value, docx.FontNormal, linkResolver);
                    docx.NewLine();
                    continue;
                }
                // Any other line, a blank one included, closes the open list before it is written.
                if (inList)
                {
                    docx.EndList();
                    inList = false;
                }
                if (heading.Success)
                {
                    // The level is the number of "#" plus HeadingOffset: with an offset of 2,
                    // "###" gives 5.
                    WriteInline(heading.Groups[2].Value, HeadingFont(heading.Groups[1].Value.Length + HeadingOffset), linkResolver);
                    docx.NewLine();
                }
                else if (line.Length == 0)
                {
                    docx.NewLine();
                }
                else
                {
                    WriteInline(line, docx.FontNormal, linkResolver);
                    docx.NewLine();
                }
            }
            if (inList) docx.EndList();
            // Leaves the document on the normal font so that text written after this call does not
            // carry on in a heading, bold or italic font.
            docx.SetFont(docx.FontNormal);
        }

        private Font HeadingFont(int level)
        {
            switch (level)
            {
                case 1: return docx.FontHeader1;
                case 2: return docx.FontHeader2;
                case 3: return docx.FontHeader3;
                case 4: return docx.FontHeader4;
                case 5: return docx.FontHeader5;
                case 6: return docx.FontHeader6;
                case 7: return docx.FontHeader7;
                // Levels 8 and up, and zero or below from a negative HeadingOffset, all use
                // FontHeader8.
                default: return docx.FontHeader8;
            }
        }

        private void WriteInline(string text, Font font, IWikiLinkResolver linkResolver)
        {
            int at = 0;
            foreach (Match m in Inline.Matches(text))
            {
                // Text between two matches, and the text before the first match, is written in the
                // base font; "at" is the end of the previous match.
                Write(text.Substring(at, m.Index - at), font);
                // The style is added to the base font, so bold text inside a heading keeps the
                // heading's font.
                if (m.Groups["bold"].Success) Write(m.Groups["bold"].Value, new Font(font, font.Style | FontStyle.Bold));
                else if (m.Groups["italic"].Success) Write(m.Groups["italic"].Value, new Font(font, font.Style | FontStyle.Italic));
                else if (m.Groups["wiki"].Success) WriteLink(m.Groups["wiki"].Value, m.Groups["wiki"].Value, font, linkResolver);
                else WriteLink(m.Groups["text"].Value, m.Groups["link"].Value, font, linkResolver);
                at = m.Index + m.Length;
            }
            Write(text.Substring(at), font);
        }

        private void Write(string text, Font font)
        {
            // Empty runs are skipped, so no font change is written for them.
            if (text.Length == 0) return;
            docx.SetFont(font);
            docx.Write(text);
        }

        /// <summary>
        /// A link the resolver gives an address becomes a hyperlink; any other is written as text.
        /// </summary>
        private void WriteLink(string text, string link, Font font, IWikiLinkResolver linkResolver)
        {
            Uri uri;
            // Without a resolver, every link is written as plain text.
            if (linkResolver != null && linkResolver.TryResolve(link, out uri))
            {
                // "[](link)" has empty text and shows the link itself. For [[wiki]] links the same
                // string is passed as both the text and the link.
                docx.WriteRun(new Run() { Text = text.Length == 0 ? link : text, HyperLinkUrl = uri.ToString(), Font = font });
            }
            else
            {
                Write(text.Length == 0 ? link : text, font);
            }
        }
    }
}
