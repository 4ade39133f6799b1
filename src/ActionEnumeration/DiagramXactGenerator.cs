/*
 * Builds bow-tie style diagrams. A base class holds a root entity and lists of shapes and links,
 * places the root at the centre and splits its children into left and right columns linked from
 * the root, and can export what it placed as an SVG XML document. Subclasses supply the children
 * through GetChildEntities or replace BuildDiagram entirely, as ActivitiesAndHazardsDiagram does
 * by handing off to the report host. The Controller and CaseFile setters run changing and changed
 * hooks around each real assignment. The constructor reads the document from the host's diagram
 * view and adds a layer to it, so that view must be reachable when a diagram is created.
 */
using System;
using System.Collections.Generic;
#pragma warning disable IDE1006 // Naming Styles
namespace ActionEnumeration {
using System.Drawing;
using System.Linq;
using System.Xml;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram.Svg;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
/// <summary>
/// Base for diagrams centred on one root entity; BuildDiagram fills Shapes and Links, and
/// CreateSvgDocument reads them back for export.
/// </summary>
internal class BowTieDiagramBase {
    protected Entity RootEntity;
    protected GoDocument Document;
    /// <summary>
    /// Created in the constructor just before the document's default layer; BuildDiagram adds every
    /// link here, while nodes are attached to the document itself.
    /// </summary>
    protected GoLayer Layer=null;
    private DiagramControl controller;
    protected String DiagramTitle = System.String.Empty;    //  the title describing the nature of the diagram
    protected String DiagramDescription = System.String.Empty;    //  the description describing the nature of the diagram
    /// <summary>
    /// Backs IsReadOnly; while it is false, assigning any non-null Controller throws.
    /// </summary>
    protected bool IsLocked = false;
    // ============== Types ==================================
    public enum DiagramKind {
        None = -1,  // nothing
        ActivitiesAndHazards = 0,
        HazardsOnly = 1,
        ControlsOnly = 2,
        ThreatsAndConsequences = 3,
        Full = 4,
    }
    /// <summary>
    /// Starts as None; subclass constructors set the concrete kind.
    /// </summary>
    protected BowTieDiagramBase.DiagramKind KindValue = BowTieDiagramBase.DiagramKind.None;
    private BowTieCaseFile caseFile = null;
    // ============== Constructors ==================================
    public BowTieDiagramBase() {
        Document=DiagramHost.ReportMethods.DiagramView.Document;
        Layer=Document.Layers.CreateNewLayerBefore(Document.DefaultLayer);
    }
    #region attributes
    /// <summary>
    /// Size forced on every non-hazard child node in BuildDiagram; hazard children and the root
    /// keep the node's own default size.
    /// </summary>
    public static SizeF ShapeSize = new SizeF(270, 60);
    public static SizeF LargeShapeSize = new SizeF(150, 100);
    #endregion
    /// <summary>
    /// A combination of license flags; HasLicense passes the whole combination to
    /// BowTieCaseFile.IsCheckLicenseEnum.
    /// </summary>
    public virtual BowTieCaseFile.LicenseEnum RequiredLicense {
        get { return BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Advanced; }
    }
    public bool HasLicense(BowTieCaseFile caseFileToCheck) {
        return BowTieCaseFile.IsCheckLicenseEnum(caseFileToCheck, RequiredLicense);
    }
    public float Scale = 1;
    public PointF Origin = new PointF(0, 0);
    // ================= Diagrams Related Methods ==============================================
    // --------  Diagram Features
    public virtual String Title { get { return DiagramTitle; } }
    public virtual String Description { get { return DiagramDescription; } }
    public BowTieDiagramBase.DiagramKind Kind { get { return KindValue; } }
    public Entity Root { get { return RootEntity; } }
    /// <summary>
    /// A new root is accepted only if a root already exists, the candidate is non-null, is a
    /// different instance, is part of the case file tree and has exactly the same runtime type (a
    /// subclass fails), so a diagram with no root can never get one here.
    /// </summary>
    public virtual bool CanSetRoot(Entity entity) {
        Entity currentRoot = RootEntity;
        if (null == currentRoot) return false;
        if (null == entity) return false;
        if ((object)currentRoot == (object)entity) return false;
        if (!entity.IsPartOfCaseFileTree) return false;
        return entity.GetType() == currentRoot.GetType();
    }
    /// <summary>
    /// Rejected entities are ignored silently; the root is left unchanged.
    /// </summary>
    public virtual void SetRoot(Entity entity) {
        if (CanSetRoot(entity)) {
            RootEntity = entity;
        }
    }
    /// <summary>
    /// Filled by BuildDiagram and consumed by CreateSvgDocument; in BuildDiagram the root is added
    /// first.
    /// </summary>
    protected List<DiagramItem> Shapes=new List<DiagramItem>();
    protected List<GoLink> Links=new List<GoLink>();
    /// <summary> Clear the shape and link collections and conditionally the master entity object</summary>
    /// <param name="clearRoot"></param>
    public virtual void Reset(bool clearRoot) {
        Links.Clear();
        Shapes.Clear();
        if (clearRoot) RootEntity = null; //  Then clear the master entity object
    }
    public DiagramControl Controller {
        get { return controller; }
        set {
            // Reference comparison, so assigning the current controller again does nothing and
            // runs no hooks.
            if ((object)controller != (object)value) {
                // The old controller's selection is reset before the read-only check, so it is
                // reset even when the assignment then throws.
                if (null!=controller) controller.ResetSelection(); 
                // A null controller is always accepted; a non-null one only while IsReadOnly is
                // true.
                if (null != value && !IsReadOnly)
                    throw new ApplicationException(StringTable.GetResourceString(277382) + GetType().Name + StringTable.GetResourceString(277407));
                // The changing hook sees the old controller and the changed hook sees the new one.
                OnControllerChanging();
                controller = value;
                OnControllerChanged();
            }
        }
    }
    protected virtual void OnControllerChanging() { }
    protected virtual void OnControllerChanged() { }
    public BowTieCaseFile CaseFile {
        get { return caseFile; }
        set {
            // Same pattern as Controller: only a different reference triggers the hooks around the
            // assignment.
            if ((object)caseFile != (object)value) {
                OnCaseFileChanging();
                caseFile = value;
                OnCaseFileChanged();
            }
        }
    }
    protected virtual void OnCaseFileChanged() { }
    protected virtual void OnCaseFileChanging() { }
    /// <summary>
    /// Equivalent means the same instance, or the same exact type with the same root reference; two
    /// diagrams of one type that both have a null root count as equivalent.
    /// </summary>
    public bool IsEquivalentTo(BowTieDiagramBase other) {
        if (null == other) return false;
        if ((object)other == (object)this) return true;
        if (other.GetType()==GetType() && (object)other.Root == (object)Root) return true;
        return false;
    }
    /// <summary>
    /// Create a standard link using standard cDiagram settings.
    /// </summary>
    /// <returns>the link</returns>
    public static GoLink CreateLink() {
        // Standard link: a black pen two units wide.
        GoLink link = new StyledLink(false);
        link.Pen = new Pen(Color.Black, 2);
        return link;
    }
    /// <summary>
    /// Create a labelled link using standard cDiagram settings.
    /// </summary>
    /// <returns>the link</returns>
    public static GoLabeledLink CreateLabeledLink() {
        // Rounded, always visible and not selectable, with the same black two-unit pen.
        GoLabeledLink link = new GoLabeledLink();
        link.Pen = new Pen(Color.Black, 2);
        link.Style = GoStrokeStyle.RoundedLine;
        link.Visible = true;
        link.Selectable = false;
        return link;
    }
    /// <summary>
    /// Creates an Svg shape from the specified shape and the offsets.
    /// </summary>
    /// <param name="item"></param>
    /// <param name="offsetX"></param>
    /// <param name="offsetY"></param>
    /// <returns></returns>
    protected static ISvgShape CreateSvgShape(DiagramItem item, float offsetX, float offsetY) {
        // Picks the SVG shape from the exact runtime type of the entity in item.UserTag, mirroring
        // CreateNode; UserTag must hold an Entity or the cast throws, and any type not listed
        // throws an ApplicationException.
        ISvgShape shape = null;
        Entity entity = (Entity)item.UserTag;
        if (entity.GetType() == typeof(Hazard)) {
            // Hazards become top-event shapes; every other listed type becomes a default shape
            // coloured per type.
            shape = new SvgTopEvent(entity.OwningBowTieCaseFile);
        } else if (entity.GetType() == typeof(Operation)) {
            SvgDefaultShape operationShape = new SvgDefaultShape(entity.OwningBowTieCaseFile);
            operationShape.Color = Color.Green;
            shape = operationShape;
        } else if (entity.GetType() == typeof(Activity)) {
            SvgDefaultShape activityShape = new SvgDefaultShape(entity.OwningBowTieCaseFile);
            activityShape.Color = Color.PaleTurquoise;
            shape = activityShape;
        } else if (entity.GetType() == typeof(BowTieControl)) {
            SvgDefaultShape controlShape = new SvgDefaultShape(entity.OwningBowTieCaseFile);
            controlShape.Color = Color.Black;
            shape = controlShape;
        } else if (entity.GetType() == typeof(Threat)) {
            SvgDefaultShape threatShape = new SvgDefaultShape(entity.OwningBowTieCaseFile);
            threatShape.Color = Color.Blue;
            shape = threatShape;
        } else if (entity.GetType() == typeof(Consequence)) {
            SvgDefaultShape consequenceShape = new SvgDefaultShape(entity.OwningBowTieCaseFile);
            consequenceShape.Color = Color.Red;
            shape = consequenceShape;
        }else if (entity.GetType()==typeof(JobTitle)) {
            SvgDefaultShape jobTitleShape = new SvgDefaultShape(entity.OwningBowTieCaseFile);
            // Job titles keep the default shape's own colour.
            shape = jobTitleShape;
        } else if(entity.GetType()==typeof(BrfCode)) {
            BrfCode brfCode= (BrfCode)entity;
            SvgDefaultShape brfCodeShape = new SvgDefaultShape(entity.OwningBowTieCaseFile);
            // BRF codes take their colour from the entity itself.
            brfCodeShape.Color = brfCode.Color;
            shape = brfCodeShape;
        } else {
            throw new ApplicationException(String.Format(StringTable.GetResourceString(277462),entity.GetType().ToString()));
        }
        // Caption, size and font are copied from the on-screen item; the font must be a
        // BowTieFont.
        shape.Text = item.Caption;
        shape.Size = item.Size;
        shape.Font = (BowTieFont)item.TextFont;
        // Only SvgDefaultShape or SvgTopEvent can reach this line, so the cast in the else branch
        // holds.
        if (shape is SvgDefaultShape defaultShape) defaultShape.TextColor = item.TextColor; else ((SvgTopEvent)shape).TextColor = item.TextColor;
        // Shifts the item by the export offsets; for example an item at x = -135 with offsetX =
        // 185 lands at x = 50.
        shape.Location = new PointF(
            item.Location.X + offsetX,
            item.Location.Y + offsetY);
        // The id is the entity's Guid, so the same entity drawn twice gives two elements with one
        // id.
        shape.Id = entity.Guid.ToString();
        return shape;
    }
    /// <summary>
    /// Returns null when there is no root or no items; null links are treated as none.
    /// </summary>
    private XmlDocument CreateSvgDocument(IEnumerable<DiagramItem> items, IEnumerable<GoLink> links) {
        if (RootEntity == null) return null;
        BowTieCaseFile caf = RootEntity.OwningBowTieCaseFile;
        if (items == null) return null;
        if (links == null) links = new GoLink[0];
        // Bounding box of all items, from each item's location plus its width and height.
        float minX, maxX, minY, maxY;  // min max x,y
        minX = float.MaxValue; maxX = float.MinValue;
        minY = float.MaxValue; maxY = float.MinValue;
        foreach (DiagramItem item in items) {
            float left = item.Location.X;
            float right = left + item.Width;
            float top = item.Location.Y;
            float bottom = top + item.Height;
            if (left < minX) minX = left;
            if (right > maxX) maxX = right;
            if (top < minY) minY = top;
            if (bottom > maxY) maxY = bottom;
        }
        // Adds a 50-unit margin on each side; items spanning x from -135 to 320 give width
        // ceil(455 + 100) = 555.
        int width = (int)Math.Ceiling(Math.Abs(maxX - minX) + 100);
        int height = (int)Math.Ceiling(Math.Abs(maxY - minY) + 100);
        //
        //  Compute the origin offsets
        //
        float offsetX = 50 - minX;
        float offsetY = 50 - minY;
        //
        // build the diagram
        //
        SvgDoc svgDoc = new SvgDoc();
        svgDoc.Height = height.ToString();
        svgDoc.Width = width.ToString();
        svgDoc.ViewBox = String.Format("0 0 {0} {1}", width, height);
        // The top-event gradient definition is added once to the document's defs.
        svgDoc.Defs.Add(SvgTopEvent.TopEventGradient);
        //  links first
        foreach (GoLink link in links) {
            SvgPath path = new SvgPath();
            List<PointF> points = new List<PointF>();
            // Each link point is shifted by the same offsets as the shapes so the ends stay on
            // their nodes.
            foreach (PointF point in link.CopyPointsArray()) points.Add(new PointF(point.X + offsetX, point.Y + offsetY));
            path.Points.AddRange(points);
            path.StrokeStyle.StrokeWidth = link.PenWidth;
            path.StrokeStyle.Stroke = link.Pen.Color.ToSvgRgb();
            svgDoc.Add(path);
        }
        foreach (DiagramItem item in items) {
            ISvgShape shape = CreateSvgShape(item, offsetX, offsetY);
            svgDoc.Add(shape);
        }
        return svgDoc.GetXmlDoc();
    }
    /// <summary>
    /// Exports whatever the current Shapes and Links hold.
    /// </summary>
    protected XmlDocument CreateSvgDocument() {
        return CreateSvgDocument(Shapes, Links);
    }
	/// <summary>
	/// Implements create diagram
	/// </summary>
    public virtual void BuildDiagram() {

        //  Make sure the collections are empty
        Shapes.Clear();
        Links.Clear();
        // The root is created at its default size and centred on the origin, for example a 150 by
        // 100 node lands at (-75, -50).
        DiagramItem rootNode = CreateNode(Root);
        rootNode.Location = new PointF(-rootNode.Width / 2, -rootNode.Height / 2);
        rootNode.AttachToDocument(Document);
        Shapes.Add(rootNode);
        //
        //  The children potentially must be separated into the left and right child columns.
        //  Dealing with no children, one child or an even or odd number of children are special cases.
        //
        EntityList<Entity> children = GetChildEntities();
        // ensure we don't have two links for same pair of nodes
        EntityList<Entity> uniqueChildren = new EntityList<Entity>();
        // Keeps only the first occurrence of each child, in order, so no pair of nodes gets two
        // links or two nodes.
        foreach(var x in children) {
            if(!uniqueChildren.Contains(x))uniqueChildren.Add(x);
		}
        children=uniqueChildren;

        // One child goes to the right; otherwise the left gets n / 2 (rounded down) and the right
        // gets the rest, so 5 children split 2 and 3 and 4 split 2 and 2; the first leftCount
        // children form the left column.
        int leftCount = 0, rightCount = 0;
        int childCount = children.Count;
        if (childCount > 0) {
            //  deal with one special (left or right) case
            if (childCount == 1) {
                rightCount = 1;
            } else if (childCount > 1) {
                //  the normal case
                leftCount = childCount / 2;
                if (childCount % 2 == 0) rightCount = leftCount;
                else rightCount = leftCount + 1;
            }
            List<DiagramItem> childNodes = new List<DiagramItem>();
            foreach (Entity child in children) {
                Entity entity = child;
                // Hazards keep their node's default size; every other child is forced to
                // ShapeSize.
                if (entity is Hazard) childNodes.Add(CreateNode(entity));
                else childNodes.Add(CreateNode(entity, ShapeSize));
            }
            // The column height is the node heights plus a 15-unit gap between nodes; two 60-high
            // nodes give 135, and with the root's centre at y = 0 the column starts at -67.5.
            float leftHeight = 0;
            for (int i = 0; i < leftCount; i++) leftHeight += childNodes[i].Height;
            if (leftCount > 1) leftHeight += ((leftCount - 1) * 15);
            float startY = rootNode.Location.Y + rootNode.Height / 2 - leftHeight / 2;
            float nextY = startY; // offset for next creation
            for (int i = 0; i < leftCount; i++) {
                DiagramItem node = childNodes[i];
                // The node's right edge sits 50 units left of the root's left edge.
                float x = rootNode.Location.X - 50 - node.Width;
                node.Location = new PointF(x, nextY);
                node.AttachToDocument(Document);
                GoLink link = CreateLink();
                // Links run from the root's centre port to the child's right port and go both into
                // Layer and into Links for export.
                link.FromPort = rootNode.CenterPort;
                link.ToPort = node.RightPort;
                Layer.Add(link);
                Links.Add(link);
                nextY += node.Height + 15;
            }
            //
            // Process right children
            //
            float rightHeight = 0;
            // The right column repeats the left layout from index leftCount on, placed 50 units
            // right of the root and linked to each child's left port.
            for (int i = leftCount; i < childNodes.Count; i++) rightHeight += childNodes[i].Height;
            if (rightCount > 1) rightHeight += ((rightCount - 1) * 15);
            startY = rootNode.Location.Y + rootNode.Height / 2 - rightHeight / 2;
            nextY = startY; // offset for next creation
            for (int i = leftCount; i < childNodes.Count; i++) {
                DiagramItem node = childNodes[i];
                float x = rootNode.Location.X + rootNode.Width + 50;
                node.Location = new PointF(x, nextY);
                node.AttachToDocument(Document);
                GoLink link = CreateLink();
                link.FromPort = rootNode.CenterPort;
                link.ToPort = node.LeftPort;
                Layer.Add(link);
                Links.Add(link);
                nextY += node.Height + 15;
            }
            // Children are added after the root, so the root stays at index 0.
            Shapes.AddRange(childNodes);
        }
    }
    public bool IsReadOnly {
        get { return IsLocked; }
    }
    /// <summary>
    /// The base returns no children, so the base BuildDiagram draws only the root.
    /// </summary>
    public virtual EntityList<Entity> GetChildEntities() {
        return new EntityList<Entity>();
    }
    /// <summary>
    /// Create a diagram node for a given entity.
    /// </summary>
    /// <param name="entity">the entity</param>
    /// <returns>cDiagram node</returns>
    public static DiagramItem CreateNode(Entity entity) { return CreateNode(entity, SizeF.Empty); }
    /// <summary>
    /// Create a diagram node for a given entity.
    /// </summary>
    /// <param name="entity"> the entity</param>
    /// <param name="size"></param>
    /// <returns>cDiagram node</returns>
    public static DiagramItem CreateNode(Entity entity, SizeF size) {
        // Maps the entity's exact runtime type to a node class, matching the branches of
        // CreateSvgShape; any other type throws.
        DiagramItem node = null;
        if (entity.GetType() == typeof(Hazard)) {
            node = new HazardNode3(entity.Text);
        } else if (entity.GetType() == typeof(Operation)) {
            node = new HatchedShape(entity.Text, Color.Green);
        } else if (entity.GetType() == typeof(Activity)) {
            node = new HandleShape(entity.Text);
        } else if (entity.GetType() == typeof(BowTieControl)) {
            node = new HatchedShape(entity.Text, Color.Black);
        } else if (entity.GetType() == typeof(Threat)) {
            node = new ThreatIncidentBadge(entity.Text);
        } else if (entity.GetType() == typeof(Consequence)) {
            node = new ConsequenceElement(entity.Text);
        } else if (entity.GetType()==typeof(JobTitle)) {
            node = new HatchedShape(entity.Text);
        } else if (entity.GetType()==typeof(BrfCode)) {
            // BRF code nodes copy colour, pattern and pattern colour from the entity.
            BrfCode jobTitle= (BrfCode)entity;
            HatchedShape hatchedShape= new HatchedShape(entity.Text); 
            hatchedShape.Color=jobTitle.Color;
            hatchedShape.Pattern=jobTitle.Pattern;
            hatchedShape.PatternColor=jobTitle.PatternColor;
            node=hatchedShape;
        } else {
            throw new ApplicationException(String.Format(StringTable.GetResourceString(277462),entity.GetType().ToString()));
        }
        // SizeF.Empty, passed by the one-argument overload, keeps the node's own default size.
        if (size != SizeF.Empty) {
            node.SetSize(size);
        }
        // The entity is stored in UserTag so CreateSvgShape can read it back when exporting.
        node.UserTag = entity;
        return node;
    }
    /// <summary>
    /// No-op hook for object events; subclasses may override it.
    /// </summary>
    internal virtual void HandleObjectEvent(GoObjectEventArgs e) { }
	/// <summary>
	/// Sorts the entity collection.
	/// </summary>
	protected sealed class EntityComparer : IComparer<Entity> {
		/// <summary>
		/// Copies the entries into a list, sorts them, then clears and refills the EntityList in
		/// sorted order.
		/// </summary>
		public static void SortEntities(EntityList<Entity> entities) {
			List<Entity> sorted = new List<Entity>();
			foreach (var x in entities) sorted.Add(x);
			sorted.Sort(new EntityComparer());
			entities.Clear();
			foreach (var x in sorted) entities.Add(x);
		}
		/// <summary>
		/// Nulls sort first; non-null entities are ordered by type name, then by hash code within
		/// one type, so two distinct entities with equal hash codes compare as equal.
		/// </summary>
		public int Compare(Entity x, Entity y) {
			if (x == null && y == null) return 0;
			if (x != null && y == null) return 1;
			if (x == null && y != null) return -1;
			int result = x.GetType().Name.CompareTo(y.GetType().Name);
			if (result == 0) result = x.GetHashCode().CompareTo(y.GetHashCode());
			return result;
		}
	}

}
/// <summary>
/// Diagram rooted at a case file container, with its title and description taken from the case
/// file's terms.
/// </summary>
internal sealed class ActivitiesAndHazardsDiagram : BowTieDiagramBase {
	public ActivitiesAndHazardsDiagram(CaseFileContainer container) {
		RootEntity = container;
		KindValue = BowTieDiagramBase.DiagramKind.ActivitiesAndHazards;
		// RootEntity is the container here, so both terms come from the same case file.
		DiagramTitle = container.OwningBowTieCaseFile.ToTerm(DiagramStrings.CaseFileActivitiesAndHazardsFullModel_Name);
		DiagramDescription = RootEntity.OwningBowTieCaseFile.ToTerm(DiagramStrings.CaseFileActivitiesAndHazardsFullModel_Description);
	}

	/// <summary>
	/// Implements create diagram
	/// </summary>
	public override void BuildDiagram() {
		// Drawing is handed to the report host; Shapes and Links are not filled here and keep
		// whatever they held before.
		DiagramHost.ReportMethods.ShowActivitiesAndHazards();
	}

}
}
#pragma warning restore
