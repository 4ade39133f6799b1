/*
 * Draws one operation from a SOOB matrix in the middle of the diagram, with every other operation
 * on the matrix's X axis placed around it. Each of those operations gets a colored link to the
 * centre. The link takes the color and label code of the matrix value that pairs it with the
 * centre operation. BuildDiagram builds three index-aligned lists (operations, categories, matrix
 * values) and splits the shapes into a left and a right column. SoobLinkConstruct then uses the
 * same index to look up each shape's category and value. A matrix must be supplied, since
 * BuildDiagram reads it directly.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;

namespace BowTieReports
{
	sealed class OperationDiagramLayout : BowTieDiagramBase
	{
		/// <summary>
		/// Stores the operation as the diagram root and keeps the matrix whose values decide link
		/// colors and labels.
		/// </summary>
		public OperationDiagramLayout(Operation operation, SoobMatrix soobMatrix)
		{
			RootEntity = operation;
			m_Soob = soobMatrix;
			KindValue = DiagramKind.ThreatsAndConsequences;
		}

		
		const float m_HorizontalSpacing = 150;
		const float m_VerticalSpacing = 15;

		private SoobMatrix m_Soob = null;

		public override string Title
		{
			get
			{
				// With no matrix the title is empty; otherwise the matrix name is formatted into
				// the localized title string.
				if (m_Soob == null)
				{
					return "";
				}
				else
				{
					return m_Soob.OwningBowTieCaseFile.ToTerm(string.Format(DiagramStrings.OperationSoobMatrixModel_Name, m_Soob.Name));
				}
			}
		}
		public SoobMatrix Matrix
		{
			get
			{
				return m_Soob;
			}
		}


		public override void BuildDiagram()
		{
			var opShape = CreateNode(Root);
			// Moves the centre shape so that its middle sits on the origin.
			opShape.Location = new PointF(-opShape.Width / 2, -opShape.Height / 2);
			opShape.ApplyShadow(Document);

			EntityList<Entity> entities = new EntityList<Entity>();
			EntityList<Entity> categories = new EntityList<Entity>();
			EntityList<Entity> matrixvalues = new EntityList<Entity>();

			foreach (var e in m_Soob.OperationsX)
			{
				if (e == Root) { continue; }
				entities.Add(e);
				bool GotIt = false;
				foreach (var v in m_Soob.SoobValues)
				{
					// Because && binds tighter than ||, this accepts a value stored in either
					// orientation, with the root as X or as Y.
					if (v.X == Root && v.Y == e || v.Y == Root && v.X == e)
					{
						categories.Add(v.Category);
						matrixvalues.Add(v);
						GotIt = true;
						break;
					}
				}
				// If no value pairs the two operations, a null-category entry and a null
				// placeholder are added, so all three lists keep the same length and index.
				if (!GotIt)
				{
					categories.Add(m_Soob.OwningBowTieCaseFile.SoobCategoryNullValue);
					matrixvalues.Add(null);
				}
			}

			int SplitNumber = 0;

			int RightEvenNumber = 0;
			int NumberOfEntities = entities.Count;
			if (NumberOfEntities > 0)
			{
				if (NumberOfEntities == 1)
				{
					RightEvenNumber = 1;
				}
				else if (NumberOfEntities > 1)
				{
					// Integer halving sends the extra shape of an odd count to the right, so 5
					// operations give 2 on the left and 3 on the right. A single operation gives
					// SplitNumber 0, so it goes on the right.
					SplitNumber = NumberOfEntities / 2;
					if ((NumberOfEntities % 2) == 0)
					{
						RightEvenNumber = SplitNumber;
					}
					else
					{
						RightEvenNumber = SplitNumber + 1;
					}
				}
			}

			List<DiagramItem> shapes = new List<DiagramItem>();
			foreach (var entity in entities)
			{
				Entity ent = entity;
				if (ent is Hazard) { shapes.Add(CreateNode(ent)); }
				else { shapes.Add(CreateNode(ent, ShapeSize)); }
			}
			float LeftHeightTotal = 0;

			for (int i = 0; i < SplitNumber; i++)
			{
				LeftHeightTotal += shapes[i].Height;
			}
			if (SplitNumber > 1)
			{
				LeftHeightTotal += ((SplitNumber - 1) * m_VerticalSpacing);
			}

			// Centers the left column on the centre shape's middle, so two 40-high shapes (total
			// 40+40+15=95) start 47.5 above that middle.
			float y = opShape.Location.Y + (opShape.Height / 2) - LeftHeightTotal / 2;
			float lasty = y;
			for (int i = 0; i < SplitNumber; i++)
			{
				var shape = shapes[i];
				float x = opShape.Location.X - m_HorizontalSpacing - shape.Width;
				shape.Location = new PointF(x, lasty);
				SoobLinkConstruct(true, i, shapes, categories, matrixvalues, opShape, Document, Layer);

				lasty += shape.Height + m_VerticalSpacing;
			}

			float RightHeightTotal = 0;
			for (int i = SplitNumber; i < shapes.Count; i++)
			{
				RightHeightTotal += shapes[i].Height;
			}
			// RightEvenNumber equals the number of right-hand shapes, so this adds one spacing gap
			// between each pair of them.
			if (RightEvenNumber > 1)
			{
				RightHeightTotal += ((RightEvenNumber - 1) * m_VerticalSpacing);
			}

			y = opShape.Location.Y + (opShape.Height / 2 - RightHeightTotal / 2);
			lasty = y;
			for (int i = SplitNumber; i < shapes.Count; i++)
			{
				var shape = shapes[i];
				float x = opShape.Location.X + opShape.Width + m_HorizontalSpacing;
				shape.Location = new PointF(x, lasty);
				SoobLinkConstruct(false, i, shapes, categories, matrixvalues, opShape, Document, Layer);

				lasty += shape.Height + m_VerticalSpacing;
			}
		}
		private void SoobLinkConstruct(bool LeftSide, int iter,
			List<DiagramItem> shapes, EntityList<Entity> categories, EntityList<Entity> matrixvalues,
			DiagramItem center, GoDocument document, GoLayer layer)
		{
			var cat = categories[iter] as SoobCategory;
			var mat = matrixvalues[iter] as SoobValue;
			DiagramItem shape = shapes[iter];
			shape.ApplyShadow(document);
			Color color = cat.Color;

			// A transparent, white or empty category color would make the thick link hard to see,
			// so it is swapped for light gray.
			if (color.ToArgb() == Color.Transparent.ToArgb() ||
				color.ToArgb() == Color.White.ToArgb() ||
				color.ToArgb() == Color.Empty.ToArgb())
			{
				color = Color.FromArgb(255, 240, 240, 240);
			}

			GoLabeledLink newlink = CreateLabeledLink();
			newlink.Pen = new Pen(color, 4);
			newlink.FromPort = center.CenterPort;

			if (LeftSide)
			{
				newlink.ToPort = shape.RightPort;
			}
			else
			{
				newlink.ToPort = shape.LeftPort;
			}
			layer.Add(newlink);
			// Only a pairing that exists in the matrix gets a label, built from the category code
			// and the operation shorthand and ordered by side, and it is attached to the link as
			// its user object.
			if (mat != null)
			{
				GoText textComment = new GoText();
				if (shape.TextFont != null) textComment.FontSize = shape.TextFont.Size;
				if (LeftSide)
				{
					textComment.Text = DiagramStrings.Operation_Short + cat.Code;
				}
				else
				{
					textComment.Text = cat.Code + DiagramStrings.Operation_Short;
				}
				textComment.Visible = true;
				textComment.Selectable = true;
				newlink.UserObject = mat;
				newlink.ToLabel = textComment;
			}


		}
	}

}
