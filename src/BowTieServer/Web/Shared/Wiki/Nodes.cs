using System.Collections.Generic;

namespace BowTieServer.Web.Shared.Wiki
{
	/// <summary>
	/// A node of a parsed wiki page (built by WikiTreeBuilder): a container with its child nodes in order.
	/// </summary>
	abstract class Node
	{
		private readonly List<Node> children = new List<Node>();

		/// <summary>The node holding this one; null for the document.</summary>
		public Node Parent { get; private set; }

		public IList<Node> Children { get { return children.AsReadOnly(); } }

		/// <summary>Appends the child and returns it, so a builder can descend into it.</summary>
		public Node AddChild(Node child)
		{
			child.Parent = this;
			children.Add(child);
			return child;
		}
	}

	/// <summary>The whole page.</summary>
	class Document : Node { }

	class Paragraph : Node { }

	class Header : Node
	{
		public Header(int level) { Level = level; }

		public int Level { get; private set; }
	}

	class BulletList : Node { }

	class BulletListItem : Node { }

	class NumberList : Node
	{
		public NumberList(int start) { Start = start; }

		/// <summary>The number of the first item.</summary>
		public int Start { get; private set; }
	}

	class NumberListItem : Node { }

	class Table : Node { }

	class TableRow : Node { }

	class TableCell : Node
	{
		public TableCell(bool isHeader) { IsHeader = isHeader; }

		public bool IsHeader { get; private set; }
	}

	class BlockQuote : Node { }

	class HorizontalRule : Node { }

	/// <summary>Plain text; a line break is the text "\n".</summary>
	class Text : Node
	{
		public Text(string value) { Value = value; }

		public string Value { get; private set; }
	}

	/// <summary>A link; its label is its child text.</summary>
	class Hyperlink : Node
	{
		public Hyperlink(string link) { Link = link; }

		public string Link { get; private set; }
	}

	partial class WikiTreeBuilder
	{
		/// <summary>Text in one format (bold, italic or underlined). Nested, so it does not clash with the Docx
		/// writer's Run in files that import this namespace as well.</summary>
		internal class Run : Node
		{
			public enum TextFormat { Bold, Italic, Underline }

			public Run(TextFormat format) { Format = format; }

			public TextFormat Format { get; private set; }
		}
	}
}
