using System.Collections.Generic;

namespace BowTieServer.Web.Shared.Wiki
{
	/// <summary>
	/// The node types of the tree WikiTreeBuilder builds; nested, so their names (Text, Run, Table ...) do not clash
	/// with the document writers' types in files that import this namespace too.
	/// </summary>
	partial class WikiTreeBuilder
	{
		/// <summary>
		/// A node of a parsed wiki page (built by WikiTreeBuilder): a container with its child nodes in order.
		/// </summary>
		internal abstract class Node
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
		internal class Document : Node { }

		internal class Paragraph : Node { }

		internal class Header : Node
		{
			public Header(int level) { Level = level; }

			public int Level { get; private set; }
		}

		internal class BulletList : Node { }

		internal class BulletListItem : Node { }

		internal class NumberList : Node
		{
			public NumberList(int start) { Start = start; }

			/// <summary>The number of the first item.</summary>
			public int Start { get; private set; }
		}

		internal class NumberListItem : Node { }

		internal class Table : Node { }

		internal class TableRow : Node { }

		internal class TableCell : Node
		{
			public TableCell(bool isHeader) { IsHeader = isHeader; }

			public bool IsHeader { get; private set; }
		}

		/// <summary>Text in one format (bold, italic or underlined).</summary>
		internal class Run : Node
		{
			public enum TextFormat { Bold, Italic, Underline }

			public Run(TextFormat format) { Format = format; }

			public TextFormat Format { get; private set; }
		}

		internal class BlockQuote : Node { }

		internal class HorizontalRule : Node { }

		/// <summary>Plain text; a line break is the text "\n".</summary>
		internal class Text : Node
		{
			public Text(string value) { Value = value; }

			public string Value { get; private set; }
		}

		/// <summary>A link; its label is its child text.</summary>
		internal class Hyperlink : Node
		{
			public Hyperlink(string link) { Link = link; }

			public string Link { get; private set; }
		}
	}
}
