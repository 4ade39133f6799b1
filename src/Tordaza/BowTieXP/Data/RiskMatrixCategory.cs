/*
 * Holds the colours, description and severity index used to draw one risk matrix category, and can
 * produce an independent copy of it.
 */
using System;
using System.Drawing;

using Tordaza.BowTieXP.Data.UI;

namespace Tordaza.BowTieXP.Data
{
	/// <summary>
	/// Global style for Risk Matrix Categories.
	/// </summary>
	public class RiskMatrixCategory : ICloneable
	{
		public Color Color;
		public string Description = "";
		public Color TextColor = Color.Black;
		public int SeverityIndex = 0;

		public RiskMatrixCategory()
		{
		} // RiskMatrixCategory

		/// <summary>
		/// Copies field by field; Color is a struct and strings are immutable, so the clone can be
		/// changed without affecting this instance.
		/// </summary>
		public object Clone()
		{
			RiskMatrixCategory clone = new RiskMatrixCategory();
			clone.Description = Description;
			clone.Color = Color;
			clone.TextColor = TextColor;
			clone.SeverityIndex = SeverityIndex;
			return clone;
		} // Clone
	} // RiskMatrixCategory
} // Tordaza.BowTieXP.Data
