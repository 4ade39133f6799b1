
/*
 * Builds a document tree from the parser's writer calls by keeping a cursor node. Each Begin call
 * adds a node under the cursor and moves the cursor to the value AddChild returns; each End call
 * moves the cursor to its Parent. Text, rules and newlines are added as leaves without moving the
 * cursor. The cursor ends back at Root only if Begin and End calls arrive balanced and nested, as
 * WikiParser's stacks produce them.
 */
namespace BowTieServer.Web.Shared.Wiki
{
	partial class WikiTreeBuilder : IWikiWriter
	{
		private Node root;
		/// <summary>
		/// Cursor: the node that receives the next child.
		/// </summary>
		private Node node;

		public Node Root { get { return root; } }

		public WikiTreeBuilder()
		{
			root = new Document();
			node = root;
		}

		public void BeginParagraph()
		{
			node = node.AddChild(new Paragraph());
		}

		public void EndParagraph()
		{
			node = node.Parent;
		}

		public void BeginHeader(int level)
		{
			node = node.AddChild(new Header(level));
		}

		public void EndHeader(int level)
		{
			// The level is ignored; the cursor alone decides which node closes.
			node = node.Parent;
		}

		public void BeginBulletList()
		{
			node = node.AddChild(new BulletList());
		}

		public void EndBulletList()
		{
			node = node.Parent;
		}

		public void BeginBulletListItem()
		{
			node = node.AddChild(new BulletListItem());
		}

		public void EndBulletListItem()
		{
			node = node.Parent;
		}

		public void BeginNumberList(int start)
		{
			node = node.AddChild(new NumberList(start));
		}

		public void EndNumberList()
		{
			node = node.Parent;
		}

		public void BeginNumberListItem()
		{
			node = node.AddChild(new NumberListItem());
		}

		public void EndNumberListItem()
		{
			node = node.Parent;
		}

		public void BeginTable()
		{
			node = node.AddChild(new Table());
		}

		public void EndTable()
		{
			node = node.Parent;
		}

		public void BeginTableRow()
		{
			node = node.AddChild(new TableRow());
		}

		public void EndTableRow()
		{
			node = node.Parent;
		}

		public void BeginTableHeadCell()
		{
			node = node.AddChild(new TableCell(true));
		}

		public void EndTableHeadCell()
		{
			node = node.Parent;
		}

		public void BeginTableCell()
		{
			node = node.AddChild(new TableCell(false));
		}

		public void EndTableCell()
		{
			node = node.Parent;
		}

		public void BeginBold()
		{
			node = node.AddChild(new Run(Run.TextFormat.Bold));
		}

		public void EndBold()
		{
			node = node.Parent;
		}

		public void BeginItalic()
		{
			node = node.AddChild(new Run(Run.TextFormat.Italic));
		}

		public void EndItalic()
		{
			node = node.Parent;
		}

		public void BeginUnderline()
		{
			node = node.AddChild(new Run(Run.TextFormat.Underline));
		}

		public void EndUnderline()
		{
			node = node.Parent;
		}

		public void BeginBlockQuote()
		{
			node = node.AddChild(new BlockQuote());
		}

		public void EndBlockQuote()
		{
			node = node.Parent;
		}

		public void HorizontalRule()
		{
			// A leaf, so the cursor stays where it is.
			node.AddChild(new HorizontalRule());
		}

		public void Newline()
		{
			// A newline is stored as a "\n" text child of the current node.
			WriteText("\n");
		}

		public void WriteText(string text)
		{
			node.AddChild(new Text(text));
		}

		/// <summary>
		/// Places the text inside the new link node, then restores the cursor, so no End call is
		/// needed. With empty text, as for bare URLs, the link gets no child.
		/// </summary>
		public void WriteLink(string link, string text)
		{
			Node parent = node;
			node = node.AddChild(new Hyperlink(link));
			if (text.Length > 0)
				WriteText(text);
			node = parent;
		}
	}
}
