/*
 * Turns wiki-style markup into a stream of IWikiWriter calls in two layers. Parse splits the text
 * into lines and keeps a stack of open blocks. For each line, HandleLineStart first reshapes that
 * stack to suit the kind of line. HandleLine then passes the line to the handler of the top state,
 * which either consumes it or pops itself and hands the line to the state beneath. Pushing or
 * popping a block emits the matching Begin/End writer call, so writer events nest as the stack
 * does; headers are the exception and are written whole by their handler. Inline text goes to the
 * nested TextParser, which uses the same stack scheme for bold, italic, underline and links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace BowTieServer.Web.Shared.Wiki
{
	public class WikiParser
	{
		/// <summary>
		/// Receives all output; it is shared with textParser so block and inline calls arrive in
		/// document order.
		/// </summary>
		private readonly IWikiWriter writer;
		private readonly TextParser textParser;
		/// <summary>
		/// Added to every header level, e.g. "## x" with an offset of 1 gives level 3.
		/// </summary>
		private readonly int headerOffset;

		/// <summary>
		/// Open blocks, innermost on top. HasState looks only at the top, while PopStateUntil
		/// searches the whole stack.
		/// </summary>
		private readonly Stack<State> states = new Stack<State>();
		/// <summary>
		/// Indent of the list level last opened or matched, counting a space as 1 and a tab as 8;
		/// any non-list line resets it to 0.
		/// </summary>
		private int listIndent = 0;
		/// <summary>
		/// Number taken from the latest numbered-list line, read by PushState when it opens a
		/// NumberList, so a list starting with "3. x" gives BeginNumberList(3).
		/// </summary>
		private int listStart = 1;
		/// <summary>
		/// Column count fixed by the first row of the current table; later rows are padded or cut
		/// to this width.
		/// </summary>
		private int tableCols = 0;

		#region Syntax data

		private static readonly Regex quoteRE = new Regex(@"^\s*>(.*)", RegexOptions.Compiled);

		/// <summary>
		/// A marker must be followed by whitespace, so "*bold*" at the start of a line is not a
		/// list; the marker group's index also yields the indent.
		/// </summary>
		private static readonly Regex bulletListRE = new Regex(
		  @"^\s*([\*\-\+])\s+(.*)", RegexOptions.Compiled);

		private static readonly Regex numberListRE = new Regex(
		  @"^\s*([0-9]+)\.\s+(.*)", RegexOptions.Compiled);

		/// <summary>
		/// Group 1, the run of '#', gives the level; group 2 stops at the next '#', so trailing
		/// hashes are dropped.
		/// </summary>
		private static readonly Regex headerRE = new Regex(
		  @"^\s*(#+)\s+([^#]+)", RegexOptions.Compiled);

		/// <summary>
		/// The whole line must be pipe-delimited with non-empty cells: "|a|b|" matches, while
		/// "|a||" and text outside the pipes do not.
		/// </summary>
		private static readonly Regex tableRE = new Regex(
		  @"^\s*\|([^\|]+\|)+\s*$", RegexOptions.Compiled);
		#endregion

		public WikiParser(IWikiWriter writer, int headerOffset = 0)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");

			if (headerOffset < 0)
				throw new ArgumentOutOfRangeException();

			this.writer = writer;
			textParser = new TextParser(writer);
			this.headerOffset = headerOffset;
		}

		public void Parse(string text)
		{
			states.Clear();

			// LF and CRLF endings both split lines; None keeps empty entries so blank lines can
			// still close blocks.
			string[] lines = text.Split(new string[] { "\r\n", "\n" },
			  StringSplitOptions.None);

			foreach (string line in lines)
			{
				// A blank line terminates all open states
				if (IsEmpty(line))
				{
					PopAllStates();
					continue;
				}

				string todo;
				// rest is the text to dispatch, or "" for a horizontal rule, which needs no
				// further handling.
				HandleLineStart(line, out todo);

				// This is factored like this because single lines can be handled
				// by different blocks
				while (todo.Length > 0)
					todo = HandleLine(todo);
			}

			// EOF is implied as the end of everything.
			PopAllStates();
		}

		/// <summary>
		/// Checks run in the order quote, horizontal rule, header, list, table, then plain text,
		/// and the first match decides how the stack is reshaped.
		/// </summary>
		private void HandleLineStart(string line, out string rest)
		{
			if (quoteRE.IsMatch(line))
			{
				// Consecutive quote lines stay in one quote; any other open block is closed first,
				// after which the stack is empty and the quote opens.
				if (!HasState(State.BlockQuote))
					PopAllStates();

				if (states.Count == 0)
					PushState(State.BlockQuote);

				rest = line;
			}
			else if (line.All(c => c == '-') || line.All(c => c == '*'))
			{
				// A line made only of '-' or only of '*', such as "---", closes every block and
				// emits a rule.
				PopAllStates();
				writer.HorizontalRule();
				rest = "";
			}
			else
			{
				Match m = headerRE.Match(line);
				if (m.Success)
				{
					// Headers always stand alone; HandleHeaderState writes the header and pops
					// this state within the same line.
					PopAllStates();
					PushState(State.Header);
					rest = line;
				}
				else if (TryStartList(line, bulletListRE, State.BulletList, State.BulletListItem) ||
				  TryStartList(line, numberListRE, State.NumberList, State.NumberListItem))
				{
					rest = line;
				}
				else
				{
					listIndent = 0;

					m = tableRE.Match(line);
					if (m.Success)
					{
						if (!HasState(State.Table))
						{
							// e.g. "|a|b|c|" has 4 pipes, so 3 columns; this is counted only on
							// the table's first row.
							tableCols = line.Count(c => c == '|') - 1;
							PopAllStates();
							PushState(State.Table);
						}

						rest = line;
					}
					else
					{
						if (HasState(State.Table))
						{
							PopAllStates();
							tableCols = 0;
						}

						// With nothing open, a paragraph starts. Otherwise the line continues the
						// open block, so a newline is written first. Open list items and lists
						// reject the line, pop, and HandleLine then opens a paragraph, which
						// leaves that newline at the end of the item.
						if (states.Count == 0)
						{
							PushState(State.Paragraph);
						}
						else
						{
							writer.Newline();
						}

						rest = line;
					}
				}
			}
		}

		/// <summary>
		/// Returns false without touching the stack when the line is not a list line of this kind.
		/// Otherwise it nests or unnests by comparing the indent with listIndent and ends with a
		/// new itemState on top.
		/// </summary>
		private bool TryStartList(string line, Regex re, State listState, State itemState)
		{
			Match m = re.Match(line);
			if (m.Success)
			{
				// calculate indent
				string indentStr = m.Value.Substring(0, m.Groups[1].Index);
				// e.g. "  - a" gives 2 and "\t- a" gives 8; other whitespace counts 0.
				int indent =
					indentStr.Count(c => c == ' ') +
					indentStr.Count(c => c == '\t') * 8;

				if (listState == State.NumberList)
					listStart = int.Parse(m.Groups[1].Value);

				// True if an item is open anywhere in the stack, not only on top.
				bool inList = states.Contains(State.BulletListItem) ||
				  states.Contains(State.NumberListItem);
								
				// Are we already in a list?
				if (inList)
				{
					if (indent > listIndent)
					{
						// Deeper indent opens a new list inside the current item, which stays open
						// as its parent.
						PushState(listState);
						listIndent = indent;
					}
					else if (indent == listIndent)
					{
						// At the same depth, close back through the previous item so the new one
						// becomes its sibling. If that item's list is the other kind, it is closed
						// and a list of this kind is opened.
						PopStateUntil(State.BulletListItem, State.NumberListItem);
						if (!HasState(listState))
						{
							PopState();
							PushState(listState);
						}
					}
					else
					{
						// Pop list items / nested lists until we hit the desired
						// indent level.
						if (indent == 0)
						{
							// Back at column 0, only the bottom state (the outermost list) is
							// kept. It is dropped too if it is the other kind of list, so a '-'
							// line after a numbered list starts a new bullet list.
							while (states.Count > 1)
								PopState();

							if (!HasState(listState))
								PopState();
						}
						else
						{
							// Closes the innermost list, then everything through the nearest
							// enclosing item of this kind, so the new item becomes that item's
							// sibling.
							PopStateUntil(State.BulletList, State.NumberList);
							PopStateUntil(itemState);
						}

						// PushState throws on a duplicate top, so the list is opened only when it
						// is not already on top.
						if (!HasState(listState))
							PushState(listState);

						listIndent = indent;
					}
				}
				else
				{
					// If we're not in the state we want, reset
					if (!HasState(listState))
					{
						// Coming from a paragraph, table or quote, those blocks close and the list
						// opens at this line's indent.
						PopAllStates();
						PushState(listState);
						listIndent = indent;
					}
				}

				// The item is pushed last; HandleLine then reaches the item handler, which matches
				// the full line again to extract its text.
				PushState(itemState);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Each handler returns "" once it has consumed the line, or the text still to handle after
		/// a push or pop, which Parse feeds back here. An empty stack means plain text, so a
		/// paragraph is opened.
		/// </summary>
		private string HandleLine(string line)
		{
			if (states.Count == 0)
				PushState(State.Paragraph);

			State state = states.Peek();

			switch (state)
			{
				case State.BlockQuote: return HandleBlockQuoteState(line);
				case State.BulletList: return HandleBulletListState(line);
				case State.BulletListItem: return HandleBulletListItemState(line);
				case State.Header: return HandleHeaderState(line);
				case State.NumberList: return HandleNumberListState(line);
				case State.NumberListItem: return HandleNumberListItemState(line);
				case State.Paragraph: return HandleParagraphState(line);
				case State.Table: return HandleTableState(line);
				case State.TableRow: return HandleTableRowState(line);
				default: throw new ApplicationException();
			}
		}

		private string HandleParagraphState(string line)
		{
			textParser.Parse(line);
			return "";
		}

		private string HandleHeaderState(string line)
		{
			Match m = headerRE.Match(line);
			if (m.Success)
			{
				// The header state lives only for this call, so the next line never sees it.
				int level = m.Groups[1].Length + headerOffset;
				string content = m.Groups[2].Value;

				writer.BeginHeader(level);
				textParser.Parse(content);
				writer.EndHeader(level);

				PopState();
				return "";
			}
			else
			{
				PopState();
				return line;
			}
		}

		private string HandleBulletListState(string line)
		{
			Match m = bulletListRE.Match(line);
			if (m.Success)
			{
				PushState(State.BulletListItem);
				return m.Groups[2].Value;
			}
			else
			{
				// Reached once the item has been popped; a line that is not a bullet closes the
				// list and passes down.
				PopState();
				return line;
			}
		}

		private string HandleBulletListItemState(string line)
		{
			Match m = bulletListRE.Match(line);
			if (m.Success)
			{
				textParser.Parse(m.Groups[2].Value);
				return "";
			}
			else
			{
				PopState();
				return line;
			}
		}

		private string HandleNumberListState(string line)
		{
			Match m = numberListRE.Match(line);
			if (m.Success)
			{
				// The whole line is returned because the item handler matches the marker itself.
				PushState(State.NumberListItem);
				return line;
			}
			else
			{
				PopState();
				return line;
			}
		}

		private string HandleNumberListItemState(string line)
		{
			Match m = numberListRE.Match(line);
			if (m.Success)
			{
				textParser.Parse(m.Groups[2].Value);
				return "";
			}
			else
			{
				PopState();
				return line;
			}
		}

		private string HandleBlockQuoteState(string line)
		{
			if (IsEmpty(line))
			{
				PopState();
				return "";
			}
			else
			{
				// The '>' is stripped when present; a continuation line without it is written as
				// it is.
				Match m = quoteRE.Match(line);
				if (m.Success)
					textParser.Parse(m.Groups[1].Value);
				else
					textParser.Parse(line);
				return "";
			}
		}

		private string HandleTableState(string line)
		{
			if (IsEmpty(line))
			{
				PopState();
				return "";
			}
			else
			{
				Match m = tableRE.Match(line);
				if (m.Success)
				{
					// Each table line opens a row, and HandleTableRowState closes it again, so
					// Table is on top between lines.
					PushState(State.TableRow);
					return line;
				}
				else
				{
					PopState();
					return line;
				}
			}
		}

		private string HandleTableRowState(string line)
		{
			if (!IsEmpty(line))
			{
				int cell = 0;
				// Starts just after the first pipe, which skips any leading whitespace.
				int index = line.IndexOf('|') + 1;

				int pipe;
				// Cells are the text between consecutive pipes, and any beyond tableCols are
				// ignored. e.g. "|=Name=|x|" gives a head cell "Name" and a plain cell "x".
				while ((pipe = line.IndexOf('|', index)) >= 0 && cell < tableCols)
				{
					string content = line.Substring(index, pipe - index);
					// The check runs before trimming, so " =A= " with spaces around the equals
					// signs is a plain cell; a lone "=" is also plain.
					if (content.Length >= 2 && content.StartsWith("=") && content.EndsWith("="))
					{
						writer.BeginTableHeadCell();
						textParser.Parse(content.Substring(1, content.Length - 2).Trim());
						writer.EndTableHeadCell();
					}
					else
					{
						writer.BeginTableCell();
						textParser.Parse(content.Trim());
						writer.EndTableCell();
					}
					index = pipe + 1;
					cell++;
				}

				// Missing cells
				while (cell++ < tableCols)
				{
					writer.BeginTableCell();
					writer.EndTableCell();
				}
			}

			PopState();
			return "";
		}

		private static bool IsEmpty(string line)
		{
			// True for empty and whitespace-only lines.
			return line.All(char.IsWhiteSpace);
		}

		#region Text parser

		/// <summary>
		/// Inline layer: scans for the earliest start of a format or link, writes the plain text
		/// before it and pushes its state. The state's handler then consumes up to its end and
		/// pops, and scanning resumes on the remainder.
		/// </summary>
		private class TextParser
		{
			private enum TextState
			{
				Bold, Italic, Underline, Hyperlink, TextHyperlink
			};

			private class FormatMatcher
			{
				public TextState State;
				public Regex Regex;
				public int Group;
			}

			/// <summary>
			/// The link target ends at the first ')' not preceded by a backslash, so "\)" allows a
			/// ')' inside the URL.
			/// </summary>
			private static readonly Regex textUrlRE = new Regex(
			  @"\[(.*?)\]\((.*?[^\\])\)", RegexOptions.Compiled);

			/// <summary>
			/// Group picks the capture whose index orders the candidates: the first character after
			/// the marker for formats, the whole match for links. Ties go to the earlier entry
			/// because OrderBy is stable.
			/// </summary>
			private static readonly FormatMatcher[] FormatMatchers = new FormatMatcher[]
			{
				new FormatMatcher
				{
					State = TextState.Bold,
					Regex = new Regex(@"(^|\s|\()\*([^\s])", RegexOptions.Compiled),
					Group = 2
				},
				new FormatMatcher
				{
					State = TextState.Italic,
					Regex = new Regex(@"(^|\s|\()/([^\s])", RegexOptions.Compiled),
					Group = 2
				},
				new FormatMatcher
				{
					State = TextState.Underline,
					Regex = new Regex(@"(^|\s|\()_([^\s])", RegexOptions.Compiled),
					Group = 2
				},
				new FormatMatcher
				{
					State = TextState.TextHyperlink,
					Regex = textUrlRE,
					Group = 0
				},
				new FormatMatcher
				{
					State = TextState.Hyperlink,
					Regex = new Regex(@"(https?|ftp)://[^\s]+", RegexOptions.Compiled),
					Group = 0
				}
			};

			/// <summary>
			/// Closing markers need a non-space before and whitespace, '.', ',', ':', ')' or the
			/// end after: "b*," closes, "a*b" does not.
			/// </summary>
			private static readonly Regex boldEndRE = new Regex(
			  @"[^\s]\*([\s\.,:\)]|$)", RegexOptions.Compiled);
			private static readonly Regex italicEndRE = new Regex(
			  @"[^\s]/([\s\.,:\)]|$)", RegexOptions.Compiled);
			private static readonly Regex underlineEndRE = new Regex(
			  @"[^\s]_([\s\.,:\)]|$)", RegexOptions.Compiled);

			private readonly IWikiWriter writer;
			private readonly Stack<TextState> states = new Stack<TextState>();

			public TextParser(IWikiWriter writer)
			{
				this.writer = writer;
			}

			public void Parse(string text)
			{
				// Closing all states at the end keeps the writer's Begin/End calls balanced even
				// when a format is left unclosed.
				states.Clear();

				// If the stack is empty, wait until we hit something we can handle
				string todo = HandleText(text);

				while (todo.Length > 0)
				{
					if (states.Count == 0)
					{
						todo = HandleText(todo);
					}
					else
					{
						TextState state = states.Peek();
						todo = HandleState(state, todo);
					}
				}

				PopAllStates();
			}

			private string HandleText(string line)
			{
				// First get a list of matches for all the possible states we can handle
				// Now order by index
				// And select the first one we found, that's the one we need to handle first.
				var m = (from f in FormatMatchers
					 let match = f.Regex.Match(line)
					 let state = new
					 {
						 State = f.State,
						 Match = match,
						 Group = f.Group
					 }
					 where match.Success
					 orderby match.Groups[f.Group].Index
					 select state).FirstOrDefault();

				if (m != null)
				{
					// But take special care of hyperlinks: The opening characters
					// need to be handled as well.
					if (m.State == TextState.Hyperlink || m.State == TextState.TextHyperlink)
					{
						// A link is written by its handler, so only the text before it is written
						// here, and the link itself is returned.
						int index = m.Match.Index;
						if (index > 0)
							writer.WriteText(line.Substring(0, index));

						PushState(m.State);
						return line.Substring(index);
					}
					else
					{
						// The marker sits just before group 2 and is dropped: "a *b*" writes "a ",
						// opens bold and continues with "b*". When index is 1 there is no text
						// before the marker.
						int index = m.Match.Groups[2].Index;
						if (index > 1)
							writer.WriteText(line.Substring(0, index - 1));

						PushState(m.State);
						return line.Substring(index);
					}
				}
				else
				{
					writer.WriteText(line);
					return "";
				}
			}

			private string HandleState(TextState state, string text)
			{
				switch (state)
				{
					case TextState.Bold: return HandleFormat(text, boldEndRE);
					case TextState.Italic: return HandleFormat(text, italicEndRE);
					case TextState.Underline: return HandleFormat(text, underlineEndRE);
					case TextState.Hyperlink: return HandleHyperlinkState(text);
					case TextState.TextHyperlink: return HandleTextHyperlinkState(text);
					default: throw new NotImplementedException();
				}
			}

			/// <summary>
			/// Tracing "b* c": the end match is at 0, so "b" is formatted. i = 2 skips the closing
			/// marker and leaves " c". Without an end, the format closes empty and the text, now
			/// without its opening marker, is parsed as ordinary text.
			/// </summary>
			private string HandleFormat(string line, Regex endRE)
			{
				Match m = endRE.Match(line);
				if (m.Success)
				{
					// Format will be applied to everything except the last characters
					// (those that terminate the effect)
					string formatted = line.Substring(0, m.Index + 1);

					// Use a child parser for the text inside the format.
					TextParser childParser = new TextParser(writer);
					// A fresh parser with its own stack handles markers nested inside the
					// formatted text.
					childParser.Parse(formatted);

					PopState();

					int i = m.Index + 2;
					return i < line.Length ? line.Substring(i) : "";
				}
				else
				{
					PopState();
					return line;
				}
			}

			private string HandleHyperlinkState(string line)
			{
				// The URL runs up to the first whitespace. An absolute URI becomes a link with no
				// text; anything else is written as plain text.
				string url = new string(line.TakeWhile(c => !char.IsWhiteSpace(c)).ToArray());
				if (Uri.TryCreate(url, UriKind.Absolute, out Uri u))
					writer.WriteLink(url, "");
				else
					writer.WriteText(url);
				PopState();

				// Remaining text
				return line.Substring(url.Length);
			}

			private string HandleTextHyperlinkState(string line)
			{
				Match m = textUrlRE.Match(line);
				if (m.Success)
				{
					string text = m.Groups[1].Value;
					// Unescapes "\)" so the target keeps its literal ')'.
					string url = m.Groups[2].Value.Replace("\\)", ")");
					if (IsLinkTarget(url))
						writer.WriteLink(url, text);
					else if (text.Length > 0)
						writer.WriteText(text);
					// Link states emit no writer calls, so a plain Pop is enough.
					states.Pop();
					// m.Length is the amount to skip only because HandleText cut the line at the
					// link's start, so the match begins at 0.
					return line.Substring(m.Length);
				}
				else
				{
					states.Pop();
					return line;
				}
			}

			/// <summary>
			/// With no colon, or a '/', '?' or '#' before it, the target counts as relative and is
			/// accepted: "page" and "docs/a:b" pass. Otherwise only http, https, ftp and mailto
			/// schemes pass.
			/// </summary>
			private static bool IsLinkTarget(string url)
			{
				// Relative references: no scheme before the first path, query or fragment delimiter
				int colon = url.IndexOf(':');
				int delimiter = url.IndexOfAny(new[] { '/', '?', '#' });
				if (colon < 0 || (delimiter >= 0 && delimiter < colon))
					return true;

				if (Uri.TryCreate(url.Trim(), UriKind.Absolute, out Uri u))
					return u.Scheme == Uri.UriSchemeHttp || u.Scheme == Uri.UriSchemeHttps ||
						u.Scheme == Uri.UriSchemeFtp || u.Scheme == Uri.UriSchemeMailto;

				return false;
			}

			private void PushState(TextState state)
			{
				// Only format states emit Begin calls; link states are markers only.
				states.Push(state);

				switch (state)
				{
					case TextState.Bold: writer.BeginBold(); break;
					case TextState.Italic: writer.BeginItalic(); break;
					case TextState.Underline: writer.BeginUnderline(); break;
				}
			}

			private void PopState()
			{
				if (states.Count == 0)
					throw new InvalidOperationException();

				TextState state = states.Pop();

				switch (state)
				{
					case TextState.Bold: writer.EndBold(); break;
					case TextState.Italic: writer.EndItalic(); break;
					case TextState.Underline: writer.EndUnderline(); break;
				}
			}

			private void PopAllStates()
			{
				while (states.Count > 0)
					PopState();
			}
		}
		#endregion

		private enum State
		{
			Paragraph, BlockQuote, BulletList, BulletListItem, NumberList, NumberListItem,
			Header, Table, TableRow
		}

		private bool HasState(State state)
		{
			return states.Count > 0 && states.Peek() == state;
		}

		/// <summary>
		/// Throws if the same state is already on top, which is why callers check HasState before
		/// pushing.
		/// </summary>
		private void PushState(State state)
		{
			if (states.Count > 0 && state == states.Peek())
				throw new ApplicationException();

			states.Push(state);

			switch (state)
			{
				case State.BulletList: writer.BeginBulletList(); break;
				case State.BulletListItem: writer.BeginBulletListItem(); break;
				case State.BlockQuote: writer.BeginBlockQuote(); break;
				case State.NumberList: writer.BeginNumberList(listStart); break;
				case State.NumberListItem: writer.BeginNumberListItem(); break;
				case State.Paragraph: writer.BeginParagraph(); break;
				case State.Table: writer.BeginTable(); break;
				case State.TableRow: writer.BeginTableRow(); break;
			}
		}

		private State PopState()
		{
			State state = states.Pop();

			switch (state)
			{
				case State.BulletList: writer.EndBulletList(); break;
				case State.BulletListItem: writer.EndBulletListItem(); break;
				case State.BlockQuote: writer.EndBlockQuote(); break;
				case State.NumberList: writer.EndNumberList(); break;
				case State.NumberListItem: writer.EndNumberListItem(); break;
				case State.Paragraph: writer.EndParagraph(); break;
				case State.Table: writer.EndTable(); break;
				case State.TableRow: writer.EndTableRow(); break;
			}

			return state;
		}

		private void PopAllStates()
		{
			while (states.Count > 0)
				PopState();
		}

		/// <summary>
		/// Pops through and including the nearest state in toPop; if none is on the stack, nothing
		/// is popped.
		/// </summary>
		private void PopStateUntil(params State[] toPop)
		{
			if (!states.Any(s => toPop.Contains(s)))
				return;

			State state;
			do
			{
				state = PopState();
			}
			while (!toPop.Contains(state));
		}
	}
}
