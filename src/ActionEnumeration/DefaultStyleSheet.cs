/*
 * Loads a Word template embedded in the assembly once and caches deep copies of its style
 * definitions, document defaults, one header, one footer and its numbering definitions. The only
 * instance is built by a private constructor during static initialization, so the first access to
 * Inst opens the resource and later calls only read the cached nodes. Every getter returns a fresh
 * deep clone. Callers can attach or edit the result in their own documents while the cached nodes
 * stay unchanged for the next caller.
 */
using System.Linq;

namespace ActionEnumeration {
    internal sealed class DefaultStyleSheet {
        private DocumentFormat.OpenXml.Wordprocessing.Header header;
        private DocumentFormat.OpenXml.Wordprocessing.Footer footer;
        /// <summary>
        /// Starts as an empty array so lookups see no styles instead of null until LoadStyles
        /// assigns the copied list.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.Style[] styles = new DocumentFormat.OpenXml.Wordprocessing.Style[0];
        /// <summary>
        /// Fallback used when the template has no DocDefaults: empty paragraph and run defaults, so
        /// the two property-default getters still find a child to clone.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.DocDefaults docDefaults = new DocumentFormat.OpenXml.Wordprocessing.DocDefaults(new DocumentFormat.OpenXml.OpenXmlElement[]{new DocumentFormat.OpenXml.Wordprocessing.ParagraphPropertiesDefault(), new DocumentFormat.OpenXml.Wordprocessing.RunPropertiesDefault()});
        private DocumentFormat.OpenXml.Wordprocessing.Numbering numbering = null;

        private DefaultStyleSheet() {
            LoadStyles();
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly DefaultStyleSheet instance = new DefaultStyleSheet();

        public static DefaultStyleSheet Inst {
            get => instance;
        }

        private void LoadStyles() {
            // The resource name comes from the string table; GetManifestResourceStream returns
            // null when no embedded resource has that name.
            System.IO.Stream fileStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(StringTable.GetResourceString(513151));
            System.Collections.Generic.List<DocumentFormat.OpenXml.Wordprocessing.Style> ownStyles = new System.Collections.Generic.List<DocumentFormat.OpenXml.Wordprocessing.Style>();

            using(DocumentFormat.OpenXml.Packaging.WordprocessingDocument document = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(fileStream, false)) {
                DocumentFormat.OpenXml.Packaging.MainDocumentPart mainPart = document.MainDocumentPart;
                DocumentFormat.OpenXml.Packaging.StylesPart stylesPart = mainPart.StyleDefinitionsPart;

                // Each style is deep-cloned into a node with no parent, independent of the
                // template package's own style tree.
                foreach (DocumentFormat.OpenXml.Wordprocessing.Style style in stylesPart.Styles.Elements<DocumentFormat.OpenXml.Wordprocessing.Style>()) {
                    ownStyles.Add((DocumentFormat.OpenXml.Wordprocessing.Style)style.CloneNode(true));
                }

                DocumentFormat.OpenXml.Wordprocessing.DocDefaults defaults = stylesPart.Styles.DocDefaults;

                if (defaults != null) {
                    docDefaults = (DocumentFormat.OpenXml.Wordprocessing.DocDefaults)defaults.CloneNode(true);
                }

                // Takes the first header part whose URI ends with the string-table suffix; if none
                // matches, the null-conditional leaves header null and DefaultHeader then returns
                // null. The footer uses the same suffix.
                header = mainPart.HeaderParts.Where(part => part.Uri.ToString().EndsWith(StringTable.GetResourceString(513212))).FirstOrDefault()?.Header;
                footer= mainPart.FooterParts.Where(part => part.Uri.ToString().EndsWith(StringTable.GetResourceString(513212))).FirstOrDefault()?.Footer;
                numbering = mainPart.NumberingDefinitionsPart.Numbering;
            }

            // The cache array is assigned only after the whole package has been read.
            styles = ownStyles.ToArray();
        }

        /// <summary>
        /// GetStyle matches member names, not numeric values: each name must equal a StyleId in the
        /// template exactly, because the lookup compares targetId.ToString(), e.g. Heading1 looks
        /// for StyleId "Heading1".
        /// </summary>
        public enum Ids {
            Normal = 0,
            Heading1,
            Heading2,
            Heading3,
            Heading4,
            Heading5,
            Heading6,
            Heading7,
            Heading8,
            DefaultParagraphFont,
            TableNormal,
            NoList,
            Title,
            TitleChar,
            Heading1Char,
            Heading2Char,
            Heading3Char,
            Heading4Char,
            Heading5Char,
            Heading6Char,
            Heading7Char,
            Heading8Char,
            Subtitle,
            SubtitleChar,
            Hyperlink,
            UnresolvedMention,
            TableGrid,
            ListParagraph,
            BlockQuote
        }

        public DocumentFormat.OpenXml.Wordprocessing.Style GetStyle(Ids targetId) {
            // Single throws InvalidOperationException when no style, or more than one, has that
            // id, so an enum entry missing from the template fails at the call instead of
            // returning null.
            return (DocumentFormat.OpenXml.Wordprocessing.Style)styles.Single(style => (string)style.StyleId == targetId.ToString()).CloneNode(true);
        }

        public DocumentFormat.OpenXml.Wordprocessing.Style GetStyle(string targetName) {
            // Lenient lookup for arbitrary ids: returns null when nothing matches and the first
            // match when ids repeat, unlike the enum overload.
            System.Collections.Generic.IEnumerable<DocumentFormat.OpenXml.Wordprocessing.Style> matches = styles.Where(style => (string)style.StyleId == targetName);

            if(!matches.Any()) {
                return null;
            } else {
                return (DocumentFormat.OpenXml.Wordprocessing.Style)matches.First().CloneNode(true);
            }
        }

        public DocumentFormat.OpenXml.Wordprocessing.DocDefaults GetDocDefaults() {
            return (DocumentFormat.OpenXml.Wordprocessing.DocDefaults)docDefaults.CloneNode(true);
        }

        public DocumentFormat.OpenXml.Wordprocessing.ParagraphPropertiesDefault GetParagraphPropertiesDefault() {
            return (DocumentFormat.OpenXml.Wordprocessing.ParagraphPropertiesDefault)docDefaults.ParagraphPropertiesDefault.CloneNode(true);
        }

        public DocumentFormat.OpenXml.Wordprocessing.RunPropertiesDefault GetRunPropertiesDefault() {
            return (DocumentFormat.OpenXml.Wordprocessing.RunPropertiesDefault)docDefaults.RunPropertiesDefault.CloneNode(true);
        }

        public DocumentFormat.OpenXml.Wordprocessing.Header DefaultHeader {
            get {
                // Null when the template had no matching header part; otherwise a new clone on
                // every read, so each document gets its own copy.
                return (DocumentFormat.OpenXml.Wordprocessing.Header)header?.CloneNode(true);
            }
        }
        public DocumentFormat.OpenXml.Wordprocessing.Footer DefaultFooter {
            get {
                return (DocumentFormat.OpenXml.Wordprocessing.Footer)footer?.CloneNode(true);
            }
        }
        public DocumentFormat.OpenXml.Wordprocessing.Numbering Numbering {
            get {
                return (DocumentFormat.OpenXml.Wordprocessing.Numbering)numbering?.CloneNode(true);
            }
        }
    }
}
