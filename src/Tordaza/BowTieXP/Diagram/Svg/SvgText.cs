/*
 * Renders one block of text as an SVG text element whose lines become tspan children. GetXmlNode
 * first runs CalculateLayout, which either keeps the text as one measured line or, when LayoutSize
 * is set, wraps it through WrapText into as many lines as fit the layout height. Split cuts the
 * text into words at separators and line feeds and, through a measured search, cuts words wider
 * than the layout width. WrapText then packs the words into lines and adds an ellipsis when text
 * is cut off. The lines list and ActualSize are rebuilt on each GetXmlNode call that has text, and
 * the tspans are written from them straight after.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using ActionEnumeration;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    public class SvgText : SvgElement
    {
        public double X { get; set; } = 0;
        public double Y { get; set; } = 0;
        /// <summary>
        /// Empty means no wrapping; otherwise Width is the wrap width and Height caps how many
        /// lines fit.
        /// </summary>
        public SizeF LayoutSize = SizeF.Empty;
        public string TextPathId { get; set; } = "";
        public TextAnchorEnum Anchor { get; set; } = TextAnchorEnum.None;
        public bool VerticallyCenter { get; set; } = false;
        public string Text { get; set; } = "";
        public FontStyle Font { get; } = new FontStyle();
        public string Href { get; set; } = "";
        public bool HrefShowInNew { get; set; } = true;
        /// <summary>
        /// Output of CalculateLayout: the widest line's width and the sum of the line heights.
        /// </summary>
        public SizeF ActualSize = SizeF.Empty;
        /// <summary>
        /// When false, words wider than the layout width are kept whole instead of being cut.
        /// </summary>
        public bool WordBreak { get; set; } = true;

        

        private List<Line> lines = new List<Line>();

        public SvgText()
        {
            Name = "text";
        }

        /// <summary>
        /// For example, Font.LineHeight 1 and size 10 give 11; an empty line then takes 70% of
        /// that, 7.7.
        /// </summary>
        private float LineHeight => Convert.ToSingle(Font.LineHeight * Font.Size * 1.1);
        private float EmptyLineHeight => Convert.ToSingle(LineHeight * 0.7);

        private void CalculateLayout(TextMeasurer textHelper)
        {
            // Both outputs are reset first, so empty Text leaves no lines and a zero size.
            lines.Clear();
            ActualSize = SizeF.Empty;
            if (!string.IsNullOrEmpty(Text))
            {
                // With no layout box the whole text is one Line, line feeds included, measured
                // with a font built from only family and size with both flags false.
                if (LayoutSize.IsEmpty)
                {
                    var font = new BowTieFont(Font.Family, Font.Size, false, false);
                    var textSize = textHelper.MeasureString(Text, font);
                    lines.Add(new Line {Text = Text, Width = textSize.Width});
                }
                else
                {
                    int maxLines = int.MaxValue;
                    float lineHeight = LineHeight;
                    // For example, a height of 40 with a line height of 11 gives truncate(3.63) =
                    // 3 lines. A near-zero line height leaves no cap. A box shorter than one line
                    // gives 0, and WrapText then returns no lines.
                    if (lineHeight > 0.00001f)
                        maxLines = (int) Math.Truncate(LayoutSize.Height / lineHeight);
                    var font = Font.GetAsBowTieFont();
                    lines.AddRange(WrapText(textHelper, Text, LayoutSize.Width, maxLines, font, WordBreak));
                }

                float maxWidth = 0;
                float maxHeight = 0;

                var normalHeight = LineHeight;
                var emptyHeight = EmptyLineHeight;

                // Empty lines count at the reduced height: lines "a", "" and "b" with h 11 give 11
                // + 7.7 + 11 = 29.7.
                foreach (var line in lines)
                {
                    if (String.IsNullOrEmpty(line.Text))
                        maxHeight += emptyHeight;
                    else
                        maxHeight += normalHeight;

                    if (line.Width > maxWidth)
                        maxWidth = line.Width;
                }

                ActualSize = new SizeF(maxWidth, maxHeight);
            }
        }

        /// <summary>
        /// A separator stays attached to the end of the word it closes: "a, b" becomes "a,", " ",
        /// "b". Carriage returns are dropped. A line feed flushes the current word, even when it is
        /// empty, and then adds a "\n" marker, so "a\n\nb" gives a, \n, "", \n, b.
        /// </summary>
        private static String[] Split(TextMeasurer textHelper, string longText, float width, BowTieFont font, bool wordBreak)
        {
            string ws = ".,;/ \t\\!?: @?=+-_^(){}[]|<>~&#";
            var words = new List<String>();
            if (longText == null || longText == "")
                return new String[0];
            var curr = new StringBuilder("");
            for (int i = 0; i < longText.Length; i++)
            {
                char c = longText[i];
                // special case: ignore carriage return (just forget about it)
                if (c == '\r')
                {
                }
                // special case: line-feed character
                else if (c == '\n')
                {
                    //handle line feed
                    words.Add(curr.ToString());

                    // the linefeed is added as a separate word right after the word that was
                    // last encountered, regardless of its length, so that wrapping knows where it comes.
                    words.Add("\n");
                    curr.Clear();
                }
                else
                {
                    // Tabs and any other whitespace become a plain space, which is in the
                    // separator set.
                    if (c == '\t')
                        c = ' ';

                    if (Char.IsWhiteSpace(c))
                        c = ' ';

                    int pos = ws.IndexOf(c);
                    if (pos >= 0)
                    {
                        curr.Append(c);
                        words.AddRange(SplittedLongWord(textHelper, curr.ToString(), width, font, wordBreak));
                        curr.Clear();
                    }
                    else //normal character
                        curr.Append(c);
                }
            }

            if (curr.Length > 0)
            {
                String s = curr.ToString();
                words.AddRange(SplittedLongWord(textHelper, s, width, font, wordBreak));
            }

            return words.ToArray();
        }


        /// <summary>
        /// Words pass through whole when width is not positive or wordBreak is off; otherwise they
        /// are cut into pieces that each fit the width. An empty word yields no entries.
        /// </summary>
        private static String[] SplittedLongWord(TextMeasurer textHelper, String longword, float width, BowTieFont font, bool wordBreak)
        {
            var result = new List<String>();
            if (longword.Length > 0)
            {
                var w = longword;

                if (width <= 0 || !wordBreak)
                {
                    result.Add(w);
                }
                else
                {
                    result.AddRange(SplitLongWord(textHelper, w, width, font));
                }
            }
            return result.ToArray();
        }
        
        /// <summary>
        /// Repeatedly takes the longest fitting prefix and continues with the rest. For a non-empty
        /// word each prefix has at least one character, so the loop ends.
        /// </summary>
        private static String[] SplitLongWord(TextMeasurer textHelper, String word, float width, BowTieFont font)
        {
            var result = new List<String>();

            var w = word;
            for (;;)
            {
                int mcount = GetMaxPortionLongWord(textHelper, w, width, font);
                var s = w.Substring(0, mcount);
                result.Add(s);
                if (mcount < w.Length)
                    w = w.Substring(mcount);
                else
                    break;
            }

            return result.ToArray();
        }

        /// <summary>
        /// Returns how many leading characters fit width, found by measuring prefixes. A
        /// non-positive width or a null font returns the full length.
        /// </summary>
        private static int GetMaxPortionLongWord(TextMeasurer textHelper, String word, float width, BowTieFont font)
        {
            if (word == null || word.Length == 0 || font == null || width <= 0)
                return word.Length;

            int count = word.Length; // = Length of the word, at best.
            int probe; //intermediate count, between min and max
            float sw;
            int mincount = 1;

            //Phase 1 ────────────────────────────────────────────────────────────────────────────────────
            //Directly try to guess the right count. This should work most of the time
            //except when most of the characters are too wide or too narrow to fit.
            while (count > 1)
            {
                var s = word.Substring(0, count);
                sw = textHelper.MeasureString(s, font).Width;
                if (sw == width) //the count fits perfectly to the width.
                    return count;
                if (sw < width)
                {
                    mincount = count; // we found a new minimum value, but we don't yet know if the is max.
                    break;
                }

                count /= 2;
            }

            // Halving reached one character, which is returned even if it is wider than width, so
            // every piece gets at least one character.
            if (count <= 1)
                return count;

            //We now know ((mincount,~count)) interval, the rest is simple bisecting.
            //Phase 2 ────────────────────────────────────────────────────────────────────────────────────
            //Try to double the count, until we exceed the maximum.
            // Assume that we don't have to do that more than like 3 times. (i.e. no more than step "16*mincount").
            // If count*2 is exceeded, we can assume that count (not 2*count) is the new minimum value
            //  (and we are always at that boundary)

            probe = count = Math.Max(count / 2, 1);
            // Probes mincount plus a step that halves after each probe that fits, starting from
            // half the count found in phase 1. Trace with 20 characters each 1 wide and width 7.5:
            // phase 1 tries 20, 10, then 5, which fits. Phase 2 probes 5+2=7, which fits, and the
            // step drops to 1. Phase 3 finds that 8 is too wide and returns 7.
            for (;;)
            {
                probe = mincount + count; //count of fitting characters
                if (count <= 1)
                    break;
                if (probe > word.Length)
                    break;

                var s = word.Substring(0, probe);
                sw = textHelper.MeasureString(s, font).Width;
                if (sw == width) //the count fits perfectly to the width.
                    return probe;

                if (sw < width)
                {
                    count /= 2;
                    mincount = probe;
                }
                else
                    break;
            }


            //Phase 3 ────────────────────────────────────────────────────────────────────────────────────
            //Finally, count is bound to one of the values
            probe = mincount + 1;
            // Grows one character at a time from mincount. Past the word's end the whole word
            // fits, which is how a word that fits at once returns its full length.
            for (;;)
            {
                if (probe > word.Length)
                    return word.Length;

                var s = word.Substring(0, probe);
                sw = textHelper.MeasureString(s, font).Width;
                if (sw == width)
                    return probe; //the count fits perfectly to the width.
                if (sw < width)
                {
                    // we found a new minimum value, but we don't yet know where is max.
                    mincount = probe;
                    probe++; //try the next short length.
                    continue;
                }

                return mincount; //we found the max: mincount+1 would not fit to width anymore.
            }
        }
        
        /// <summary>
        /// Drops one trailing whitespace character so that a separator space at a word's end does
        /// not push the line over the width. The result is only used for the fit test; the full
        /// word is still appended.
        /// </summary>
        private static String WordForMeasure(String word)
        {
            if (string.IsNullOrEmpty(word))
                return word;
            if (Char.IsWhiteSpace(word[word.Length - 1]))
                return word.Substring(0, word.Length - 1);
            return word;
        }

        /// <summary>
        /// Removes at most one trailing whitespace character, in place, and returns the same
        /// builder.
        /// </summary>
        private static StringBuilder TrimEnd(StringBuilder sb)
        {
            int i = sb.Length;
            if (i > 0)
            {
                if (char.IsWhiteSpace(sb[i - 1]))
                    sb.Remove(i - 1, 1);
            }

            return sb;
        }
        
        /// <summary>
        /// Packs words greedily: a word is tested against the current line, and when the line would
        /// exceed width the line is closed and the word starts the next one. A "\n" marker closes
        /// the line without adding text, so consecutive markers produce empty lines.
        /// </summary>
        private static List<Line> WrapText(TextMeasurer textHelper, string text, float width, int maxLines, BowTieFont font, bool wordBreak)
        {
            var result = new List<Line>();
            if (maxLines <= 0)
                return result;

            bool hasSpaceForMoreLine = false;

            string[] array = Split(textHelper, text, width, font, wordBreak);
            if (!array.Any())
                return new List<Line>();

            // A single word is returned as one line even if it is wider than width; maxLines is at
            // least 1 here.
            if (array.Length == 1)
            {
                var t = array[0];
                var sz = textHelper.MeasureString(t, font).Width;
                result.Add(new Line { Text = t, Width = sz });
                return result;
            }

            var sb = new StringBuilder();
            // The first word opens the line without a fit test.
            sb.Append(array[0]);

            for (int i = 1; i < array.Length; i++)
            {
                bool mustAddNewLine = false;
                String word = array[i];
                if (word == "\n")
                    mustAddNewLine = true;
                else
                {
                    // If the line exceeds the column width, start a new line
                    string lt = sb.ToString() + WordForMeasure(word);
                    float sw = textHelper.MeasureString(lt, font).Width;
                    if (sw > width)
                    {
                        mustAddNewLine = true;
                    }
                }

                if (mustAddNewLine)
                {
                    // Once maxLines lines exist, the flag is set and the remaining words are
                    // dropped, which triggers the ellipsis below.
                    if (result.Count < maxLines)
                    {
                        String s = TrimEnd(sb).ToString();
                        float sz = textHelper.MeasureString(s, font).Width;
                        var item = new Line {Text = s, Width = sz};
                        result.Add(item);
                        sb.Clear();
                    }
                    else
                    {
                        hasSpaceForMoreLine = true;
                        break;
                    }
                }

                if (word != "\n")
                    sb.Append(word);
            }

            if (sb.Length > 0)
            {
                // The last line is kept untrimmed, unlike lines closed in the loop.
                if (result.Count < maxLines)
                {
                    String s = sb.ToString();
                    float sz = textHelper.MeasureString(s, font).Width;
                    var item = new Line {Text = s, Width = sz};
                    result.Add(item);
                }
                else
                {
                    hasSpaceForMoreLine = true;
                }
            }


            // Appends "..." if the result still fits width; otherwise the last three characters
            // are replaced. A last line shorter than three characters that cannot take the dots
            // stays unchanged.
            if (hasSpaceForMoreLine && result.Any())
            {
                var lastLine = result.Last();

                // too much content, ellipsize i.e. show three dots (...) after last line
                var t = lastLine.Text + "...";
                var tw = textHelper.MeasureString(t, font).Width;
                if (tw <= width)
                {
                    lastLine.Text = t;
                }
                else
                {
                    var t2 = lastLine.Text;
                    if (t2.Length >= 3)
                    {
                        lastLine.Text = t2.Substring(0, t2.Length - 3) + "...";
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// One output line; Width feeds ActualSize and the middle-anchor offset.
        /// </summary>
        private sealed class Line
        {
            public string Text { get; set; }
            public float Width { get; set; }
        }

        /// <summary>
        /// Writes attributes, then lays out the text, then adds one tspan per line. When Href is
        /// set, the text element is returned wrapped in an anchor element.
        /// </summary>
        internal override XmlElement GetXmlNode(XmlDocument xmlDoc, TextMeasurer textHelper)
        {
            XmlElement xmlNode = xmlDoc.CreateElement(Name, SvgDoc.xmlns_svg);

            AddCustomDataAttributes(xmlNode);

            xmlNode.AppendAttribute("id", Id);
            xmlNode.AppendAttribute("style", Font.GetStyleString());
            xmlNode.AppendAttribute("class", Class);

            if (!string.IsNullOrEmpty(Href))
            {
                var hrefA = xmlDoc.CreateAttribute("href", "http://www.w3.org/1999/xlink");
                hrefA.Value = Href;
                xmlNode.Attributes.Append(hrefA);
            }

            // Preserving space keeps runs of spaces inside the tspans from being collapsed.
            var preserveSpaceA = xmlDoc.CreateAttribute("xml:space");
            preserveSpaceA.Value = "preserve";
            xmlNode.Attributes.Append(preserveSpaceA);

            if (!String.IsNullOrEmpty(Text))
            {
                CalculateLayout(textHelper);
                float h = LineHeight;
                float emptyH = EmptyLineHeight;

                var textParent = xmlNode;
                // With a path id, the tspans go inside a textPath child. Middle and End are
                // expressed both as text-anchor and as startOffset 50% or 100%; None and Start add
                // neither.
                if (!String.IsNullOrEmpty(TextPathId))
                {
                    //https://www.w3.org/TR/SVG11/text.html#TextPathElement

                    textParent = xmlDoc.CreateElement("textPath", SvgDoc.xmlns_svg);
                    textParent.AppendAttribute("href", "#" + TextPathId);
                    if (Anchor == TextAnchorEnum.Middle)
                        textParent.AppendAttribute("text-anchor", "middle");
                    else if (Anchor == TextAnchorEnum.End)
                        textParent.AppendAttribute("text-anchor", "end");

                    if (Anchor == TextAnchorEnum.Middle)
                        textParent.AppendAttribute("startOffset", "50%");
                    else if (Anchor == TextAnchorEnum.End)
                        textParent.AppendAttribute("startOffset", "100%");

                    xmlNode.AppendChild(textParent);
                }

                string textWidth = "";
                if (LayoutSize != SizeF.Empty)
                {
                    // The width is truncated to whole pixels, so 120.7 gives "120px".
                    textWidth = ((int) (LayoutSize.Width)) + "px";
                    if (VerticallyCenter)
                    {
                        // For example, layout height 50, actual height 22 and h 11 give 0.5 × (50
                        // − 22 − 5.5) = 11.25; with Y 0 this rounds to y 11. Negative values clamp
                        // to 0, and a final 0 is not written.
                        double vAdjusted = 0.5 * (LayoutSize.Height - ActualSize.Height - 0.5 * h);
                        if (vAdjusted < 0)
                            vAdjusted = 0;
                        vAdjusted += Y;
                        if (vAdjusted != 0)
                        {
                            xmlNode.AppendAttribute("y", ((int)Math.Round(vAdjusted)).ToString());
                        }
                    }
                }

                double curY = 0;
                foreach (var lin in lines)
                {
                    var tSpan = new TSpan {X = X, Text = lin.Text};

                    // Without centering, each tspan gets an absolute y of Y plus the heights of
                    // the earlier lines. With centering, y stays 0 and is not emitted by TSpan.
                    if (!VerticallyCenter)
                    {
                        tSpan.Y = Y + curY;

                        if (string.IsNullOrEmpty(lin.Text))
                            curY += emptyH;
                        else
                            curY += h;
                    }

                    if (!String.IsNullOrEmpty(textWidth))
                    {
                        tSpan.Style += ";white-space: pre-wrap; width: " + textWidth + ";";
                        tSpan.X = X;
                        // With a layout box, each tspan also gets a dy of its own line height.
                        if (string.IsNullOrEmpty(lin.Text))
                            tSpan.Dy = emptyH;
                        else
                            tSpan.Dy = h;
                    }

                    double textDX;

                    if (Anchor == TextAnchorEnum.Middle)
                    {
                        float ls = 0;
                        if (!LayoutSize.IsEmpty)
                            ls = LayoutSize.Width;
                        // Centres the line in the layout width and adds 1: a layout width of 100
                        // and a line width of 60 give dx 21. Without a layout box ls is 0, so dx
                        // is half the negative line width plus 1.
                        textDX = ((ls - lin.Width) / 2) + 1;
                        tSpan.Dx = textDX;
                    }

                    var tNode = tSpan.GetXmlNode(xmlDoc, textHelper);

                    if (String.IsNullOrEmpty(TextPathId))
                    {
                        // Outside a textPath, End is written as startOffset on each tspan.
                        if (Anchor == TextAnchorEnum.End)
                            tNode.AppendAttribute("startOffset", "100%");
                    }

                    textParent.AppendChild(tNode);
                }
            }

            if (!String.IsNullOrEmpty(Href))
            {
                // The returned node becomes the anchor element, with the text element as its
                // child.
                var a = new SvgA();
                a.Href = Href;
                a.ShowInNew = HrefShowInNew;
                var aNode = a.GetXmlNode(xmlDoc, textHelper);

                aNode.AppendChild(xmlNode);
                return aNode;
            }
            else
                return xmlNode;
        }

        /// <summary>
        /// One rendered line. x is always written, even 0, and y only when non-zero. NaN marks dx
        /// and dy as unset; once set, they are written even when zero. The text is set as
        /// InnerText.
        /// </summary>
        private sealed class TSpan : SvgElement
        {
            public double X { get; set; } = 0;
            public double Y { get; set; } = 0;
            public double Dy { get; set; } = double.NaN;
            public double Dx { get; set; } = double.NaN;
            public string Text { get; set; } = "";

            public TSpan()
            {
                Name = "tspan";
            }

            internal override XmlElement GetXmlNode(XmlDocument xmlDoc, TextMeasurer textHelper)
            {
                var xmlNode = base.GetXmlNode(xmlDoc, textHelper);

                xmlNode.AppendAttribute("x", X, false);
                xmlNode.AppendAttribute("y", Y);
                if (!Double.IsNaN(Dy))
                {
                    xmlNode.AppendAttribute("dy", Dy, false);
                }

                if (!Double.IsNaN(Dx))
                {
                    xmlNode.AppendAttribute("dx", Dx, false);
                }

                xmlNode.InnerText = Text;

                return xmlNode;
            }
        }

        /// <summary>
        /// In this class only Middle and End change the output; None is the default.
        /// </summary>
        public enum TextAnchorEnum
        {
            None,
            Start,
            Middle,
            End
        }
    }
}
