/*
 * Declares the shared vocabulary of the ActionEnumeration namespace: numbered enums for diagram
 * options, message, result and error codes, shape kinds, zoom, selection, commands, views, sides,
 * links, alignment, direction and phase, plus interfaces for bounded items, shape factories,
 * visitors, drawable shapes, XML export and collapsible views. None of it holds state or runs
 * logic. The enums fix the numbers that callers store, compare or cast from integers. The
 * interfaces fix the members a type must supply to be bounded, drawn, exported, refreshed or
 * collapsed. Types with no access modifier are internal to the assembly, so no public member can
 * expose them.
 */
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;
using Tordaza.BowTieXP.Diagram.Svg;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
namespace ActionEnumeration
{
    /// <summary>
    /// The values are sparse, so casting an arbitrary int such as 4 or 9 gives a value with no
    /// name, and Enum.IsDefined tells the two apart; default(DiagramOption) is Option0 because its
    /// value is 0.
    /// </summary>
    enum DiagramOption
    {
        Option0 = 0,
        Option1 = 1,
        Option2 = 2,
        Option3 = 3,
        Option5 = 5,
        Option6 = 6,
        Option7 = 7,
        Option8 = 8,
        Option10 = 10,
        Option11 = 11,
        Option12 = 12,
        Option13 = 13,
        Option14 = 14,
        Option15 = 15,
        Option16 = 16,
        Option17 = 17,
        Option18 = 18,
        Option19 = 19,
        Option20 = 20,
        Option21 = 21,
        Option22 = 22,
        Option24 = 24,
        Option26 = 26,
        /// <summary>
        /// Option26Alt shares 26 with Option26, so the two compare equal and converting the value
        /// to a string may give either name; Option271Alt does the same for 271.
        /// </summary>
        Option26Alt = 26,
        Option27 = 27,
        Option28 = 28,
        Option29 = 29,
        Option30 = 30,
        Option31 = 31,
        Option32 = 32,
        Option33 = 33,
        Option34 = 34,
        Option35 = 35,
        Option36 = 36,
        Option38 = 38,
        Option39 = 39,
        Option40 = 40,
        Option42 = 42,
        Option43 = 43,
        Option44 = 44,
        Option45 = 45,
        Option46 = 46,
        Option47 = 47,
        Option48 = 48,
        Option49 = 49,
        Option50 = 50,
        Option51 = 51,
        Option55 = 55,
        Option57 = 57,
        Option61 = 61,
        Option65 = 65,
        Option68 = 68,
        Option70 = 70,
        Option71 = 71,
        Option72 = 72,
        Option74 = 74,
        Option75 = 75,
        Option78 = 78,
        Option80 = 80,
        Option81 = 81,
        Option82 = 82,
        Option83 = 83,
        Option84 = 84,
        Option85 = 85,
        Option123 = 123,
        Option124 = 124,
        Option125 = 125,
        Option126 = 126,
        Option127 = 127,
        Option128 = 128,
        Option129 = 129,
        Option130 = 130,
        Option131 = 131,
        Option132 = 132,
        Option133 = 133,
        Option134 = 134,
        Option135 = 135,
        Option136 = 136,
        Option160 = 160,
        Option161 = 161,
        Option162 = 162,
        Option163 = 163,
        Option164 = 164,
        Option165 = 165,
        Option166 = 166,
        Option167 = 167,
        Option168 = 168,
        Option169 = 169,
        Option256 = 256,
        Option257 = 257,
        Option258 = 258,
        Option259 = 259,
        Option260 = 260,
        Option261 = 261,
        Option262 = 262,
        Option263 = 263,
        Option264 = 264,
        Option269 = 269,
        Option270 = 270,
        Option271 = 271,
        Option271Alt = 271,
        Option272 = 272,
        Option273 = 273,
        Option274 = 274,
        Option275 = 275,
        Option276 = 276,
        Option277 = 277,
        Option278 = 278,
        Option279 = 279,
        Option287 = 287,
        Option288 = 288,
        Option289 = 289,
        Option290 = 290,
        Option291 = 291,
        Option292 = 292,
        Option293 = 293,
        Option294 = 294,
        Option306 = 306,
        Option307 = 307,
        Option308 = 308,
        Option309 = 309,
        Option310 = 310,
        Option311 = 311,
        Option312 = 312,
        Option512 = 512,
        Option513 = 513,
        Option514 = 514,
        Option515 = 515,
        Option516 = 516,
        Option517 = 517,
        Option518 = 518,
        Option519 = 519,
        Option520 = 520,
        Option521 = 521,
        Option522 = 522,
        Option528 = 528,
        Option529 = 529,
        Option530 = 530,
        Option531 = 531,
        Option532 = 532,
        Option533 = 533,
        Option534 = 534,
        Option537 = 537,
        Option544 = 544,
        Option545 = 545,
        Option546 = 546,
        Option547 = 547,
        Option548 = 548,
        Option549 = 549,
        Option550 = 550,
        Option551 = 551,
        Option552 = 552,
        Option553 = 553,
        Option560 = 560,
        Option561 = 561,
        Option562 = 562,
        Option563 = 563,
        Option564 = 564,
        Option641 = 641,
        Option642 = 642,
        Option643 = 643,
        Option644 = 644,
        Option645 = 645,
        Option646 = 646,
        Option648 = 648,
        Option656 = 656,
        Option657 = 657,
        Option673 = 673,
        Option675 = 675,
        Option768 = 768,
        Option769 = 769,
        Option770 = 770,
        Option771 = 771,
        Option772 = 772,
        Option773 = 773,
        Option774 = 774,
        Option775 = 775,
        Option776 = 776,
        Option777 = 777,
        Option778 = 778,
        Option779 = 779,
        Option780 = 780,
        Option781 = 781,
        Option782 = 782,
        Option783 = 783,
        Option784 = 784,
        Option785 = 785,
        Option786 = 786,
        Option791 = 791,
        Option792 = 792,
        Option856 = 856,
        Option863 = 863,
        Option864 = 864,
        Option895 = 895,
        Option896 = 896,
        Option911 = 911,
        /// <summary>
        /// Declaration order does not matter here: each value is set explicitly, so Option1024
        /// after Option32768 changes nothing.
        /// </summary>
        Option32768 = 32768,
        Option1024 = 1024
    }
    /// <summary>
    /// The values run from 581 to 587 with 584 absent and are listed out of numeric order; only the
    /// explicit numbers count.
    /// </summary>
    public enum MessageCode
    {
        Code587 = 587,
        Code582 = 582,
        Code585 = 585,
        Code586 = 586,
        Code583 = 583,
        Code581 = 581
    }
    /// <summary>
    /// The values 0 to 9 are contiguous, so a range check of 0 through 9 covers every member, and
    /// default(ZoomLevel) is Zoom0.
    /// </summary>
    public enum ZoomLevel
    {
        Zoom0 = 0,
        Zoom1 = 1,
        Zoom2 = 2,
        Zoom3 = 3,
        Zoom4 = 4,
        Zoom5 = 5,
        Zoom6 = 6,
        Zoom7 = 7,
        Zoom8 = 8,
        Zoom9 = 9
    }
    /// <summary>
    /// The negative members sit below Success, so a test such as result &lt; ResultCode.Success
    /// picks out Cancelled and Unknown, and default(ResultCode) is Success.
    /// </summary>
    enum ResultCode
    {
        Cancelled = -2,
        Unknown = -1,
        Success = 0,
        Code1 = 1,
        Code2 = 2,
        Code3 = 3,
        Code4 = 4,
        /// <summary>
        /// Code4Alt, like Code8Alt, Code9Alt, Code10Alt and Code17Alt below, aliases an existing
        /// number and compares equal to it; a switch cannot list both names of one value, since
        /// both would be the same case label.
        /// </summary>
        Code4Alt = 4,
        Code5 = 5,
        Code6 = 6,
        Code7 = 7,
        Code8 = 8,
        Code9 = 9,
        Code10 = 10,
        Code11 = 11,
        Code12 = 12,
        Code13 = 13,
        Code14 = 14,
        Code15 = 15,
        Code16 = 16,
        Code17 = 17,
        Code18 = 18,
        Code8Alt = 8,
        Code9Alt = 9,
        Code10Alt = 10,
        Code17Alt = 17,
        Code19 = 19,
        Code20 = 20,
        Code21 = 21
    }
    /// <summary>
    /// Extends IDiagramItemBase, so an implementer supplies those members too, plus a rectangle for
    /// bounds, a selection flag, a depth setter and invalidation.
    /// </summary>
    public interface IBoundedDiagramItem : IDiagramItemBase
    {
        void SetBounds(Rectangle bounds);
        void Invalidate();
        bool IsSelected { get; }
        Rectangle Bounds { get; }
        void SetDepth(int depth);
    }
    interface ISvgShapeFactory
    {
        /// <summary>
        /// Takes a BowTieCaseFile and returns an ISvgShape; being internal, this interface is
        /// visible only inside this assembly.
        /// </summary>
        ISvgShape CreateShape(BowTieCaseFile caseFile);
    }
    public enum SelectionMode
    {
        Single = 0,
        Multiple = 1
    }
    public enum CommandKind
    {
        /// <summary>
        /// default(CommandKind) is None, so a field of this type that is never assigned reads as no
        /// command.
        /// </summary>
        None = 0,
        Add = 1,
        Remove = 2,
        Move = 3,
        Resize = 4,
        Connect = 5,
        Disconnect = 6,
        Group = 7,
        Ungroup = 8,
        Rename = 9
    }
    public enum ViewMode
    {
        Normal = 0,
        Compact = 1,
        Expanded = 2,
        Hidden = 3
    }
    /// <summary>
    /// No member equals 0, so default(ErrorCode), for instance in a field that is never assigned,
    /// holds a value that matches neither Error16 nor Error20.
    /// </summary>
    enum ErrorCode
    {
        Error16 = -16,
        Error20 = -20
    }
    public enum SideKind
    {
        Left = 0,
        Right = 1
    }
    public enum LinkStyle
    {
        Straight = 0,
        Orthogonal = 1,
        Curved = 2
    }
    public enum Alignment
    {
        Start = 0,
        End = 1
    }
    static class LayoutMetrics
    {
        /// <summary>
        /// A const is copied into each use at compile time, so a change to 24 reaches only code
        /// that is recompiled; the internal class keeps every use inside this assembly.
        /// </summary>
        public const int DefaultPadding = 24;
    }
    public enum ToggleState2
    {
        Off = 0,
        On = 1
    }
    /// <summary>
    /// ShapeKind shares the numbers 512 to 522, 164, 165 and 675 with DiagramOption, so a cast
    /// through int maps those to the like-numbered option, while 523 to 526 have no DiagramOption
    /// member and come out unnamed.
    /// </summary>
    public enum ShapeKind
    {
        Shape526 = 526,
        Shape515 = 515,
        Shape513 = 513,
        Shape514 = 514,
        Shape675 = 675,
        Shape521 = 521,
        Shape519 = 519,
        Shape520 = 520,
        Shape512 = 512,
        Shape518 = 518,
        Shape516 = 516,
        Shape517 = 517,
        Shape522 = 522,
        Shape525 = 525,
        Shape523 = 523,
        Shape524 = 524,
        Shape164 = 164,
        Shape165 = 165
    }
    public enum Direction
    {
        /// <summary>
        /// The values run clockwise from North, so ((int)d + 1) % 4 turns a quarter clockwise: West
        /// (3) gives 4 % 4 = 0, which is North.
        /// </summary>
        North = 0,
        East = 1,
        South = 2,
        West = 3
    }
    public enum Phase
    {
        /// <summary>
        /// The members rise in declared order from Start (0) to Finish (4), so a numeric comparison
        /// also orders the phases.
        /// </summary>
        Start = 0,
        Measure = 1,
        Arrange = 2,
        Draw = 3,
        Finish = 4
    }
    public interface IDiagramVisitor
    {
        void Visit(DiagramElement element);
    }
    public interface IRefreshable
    {
        void Refresh();
    }
    interface IDrawableShape
    {
        SizeF Size { get; }
        float Scale { get; set; }
        Color Color { get; set; }
        void Reset();
        void Draw(Graphics graphics, Rectangle bounds, PointF offset);
    }
    /// <summary>
    /// As a struct with public fields, GridOffset is copied on assignment, so changing X on a copy
    /// leaves the original as it was; its default is X = 0, Y = 0.
    /// </summary>
    public struct GridOffset
    {
        public int X;
        public int Y;
    }
    interface IXmlExportable
    {
        XmlDocument ToXml();
    }
    partial interface ICollapsibleDiagramView
    {
        /// <summary>
        /// IgnoreEntityCollapsedState and DontDrawCollapseHandles can be set, while IsCollapsed and
        /// HasHandles are read-only, so callers can change the former but only query the latter.
        /// </summary>
        bool IgnoreEntityCollapsedState { get; set; }
        bool DontDrawCollapseHandles { get; set; }
        IDiagramFilter Filter { get; }
        DiagramItem HitTest(Entity entity);
        /// <summary>
        /// This overload of HitTest also takes an IBowTieList, beside the Entity the
        /// single-argument form takes.
        /// </summary>
        DiagramItem HitTest(Entity entity, IBowTieList list);
        void ApplyLayout();
        bool IsCollapsed { get; }
        bool HasHandles { get; }
        /// <summary>
        /// One PointF offset is passed for the whole list of items, not one offset per item.
        /// </summary>
        void MoveEntities(List<DiagramItem> items, PointF offset);
        GoView View { get; }
        void RefreshLayout();
        void ClearSelection();
    }
}
