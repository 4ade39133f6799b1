/*
 * Interop alignment flags for controls: left, center and right are separate bits, and the box bit
 * combines with each.
 */
using System;
using System.Runtime.InteropServices;

namespace Visio2000
{
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[Guid("000D0C84-0000-0000-C000-000000000046")]
	public enum tagVisUICtrlAtts
	{
		visCtrlAlignmentLEFT = 1,
		visCtrlAlignmentCENTER = 2,
		visCtrlAlignmentRIGHT = 4,
		visCtrlAlignmentBOX = 128,
		/// <summary>
		/// BOX (128) OR LEFT (1) gives 129; the CENTER and RIGHT box values are formed the same
		/// way.
		/// </summary>
		visCtrlAlignmentLEFTBOX = 129,
		visCtrlAlignmentCENTERBOX = 130,
		visCtrlAlignmentRIGHTBOX = 132
	}
}
