/*
 * Models a routed link as a list of grid steps, each with a move direction, and turns it into
 * straight runs and drawing points. TrackRoute copies the steps into an array, then splits them
 * into Segment objects wherever the direction changes, and sums the segments' lengths. Each
 * Segment reads its route's step list through the TrackRoute it was built with. It computes and
 * caches its heading, length and turn kind from that list. Track and Tracks on each segment are
 * lane numbers set from outside and cleared by ResetTracks. GetWaypoints reads those lanes to
 * offset each run within its cells and emits one corner point per segment, plus a closing point.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ActionEnumeration
{
    //*
    // * When routing, we pick various cells to go to. And then we make a track, which consists of multiple
    // * cells. When the tracks are stacked on top of each other, it will make sense. And there will be
    // * multiple stacked tracks, sharing the same path.
    // *
    public sealed class PathStep
    {
        /// <summary>
        /// Wraps one grid cell on a route; the direction starts as Invalid until a caller sets
        /// MoveDirection.
        /// </summary>
        public PathStep(GridCell cell)
        {
            this.cell = cell;
        }

        readonly GridCell cell;
        public GridCell Cell => cell;

        /// <summary>
        /// Neighbouring steps with different values here mark a bend, which is where CreateSegments
        /// closes a run.
        /// </summary>
        ValidationState moveDirection = ValidationState.Invalid;

        public ValidationState MoveDirection
        {
            get => moveDirection;
            set => moveDirection = value;
        }

        /// <summary>
        /// The copy refers to the same GridCell but is a new object, so lookups by reference such
        /// as FindSegment will not find it in a route built from the original.
        /// </summary>
        public PathStep Clone()
        {
            var newCell = new PathStep(this.Cell);
            newCell.MoveDirection = this.MoveDirection;
            return newCell;
        }

        public override string ToString()
        {
            // The null-conditional reads print empty column and row values when the step has no
            // cell, instead of throwing.
            return string.Format("TrackCell e:{0},{1} d:{2}", this.Cell?.Column, this.Cell?.Row, this.moveDirection);
        }
    }


    // * A single segment of line
    // * which will be drawn by a Link
    // * The segment is a straight line drawn a specific direction
    public sealed class Segment
    {
        /// <summary>
        /// StartIndex is inclusive and EndIndex exclusive within the route's Steps; EndIndex is the
        /// first step of the following heading.
        /// </summary>
        private readonly int startIndex = -1;
        private readonly int endIndex = -1;
        /// <summary>
        /// Lowest marks "not yet computed": Trend only ever stores Critical, High or Normal, so the
        /// result is worked out once and then cached.
        /// </summary>
        private Urgency  turnType    = Urgency.Lowest;
        
        /// <summary>
        /// Lane index and lane count within a shared corridor; -1 means unassigned, and MakePoint
        /// treats a count of zero or less as "draw on the cell centre".
        /// </summary>
        int track = -1;
        int tracks = -1;
        
        TrackRoute trackContext = null;
        
        public Segment(TrackRoute theTrackContext, int theStartIndex, int theEndIndex)
        {
            this.trackContext = theTrackContext;
            this.startIndex = theStartIndex;
            this.endIndex = theEndIndex;
        }

        public int StartIndex => startIndex;
        public int EndIndex => endIndex;
        /// <summary>
        // * When we are making a sharp edge, it's natural to want to make a turn
        // * But we should make the shortest turn possible, rather than a full loop
        /// </summary>
        public Urgency Trend
        {
            get
            {
                // Cached result; the route's steps are fixed after construction, so the value
                // cannot go stale.
                if (turnType != Urgency.Lowest) return turnType;
                
                #region determine turn type
                {
                    // Critical remains when this is the last run, or when the cell past the bend
                    // has the same centre across the run's axis as the start cell.
                    turnType = Urgency.Critical;
                    int es = this.StartIndex;
                    int ee = this.EndIndex;
                    var dir = this.Heading;
                    
                    // The cell past the bend is only read when EndIndex is before this index.
                    int last = trackContext.Steps.Count - 1;

                    if (dir == ValidationState.Warning || dir == ValidationState.Critical)
                    {
                        if (ee < last)
                        {
                            // Although named for Y, this is the horizontal centre of the start
                            // cell, since vertical runs bend sideways.
                            int starty = trackContext.Steps[es].Cell.Left + trackContext.Steps[es].Cell.Width / 2;
                            // Since ee < last, ee+1 is a valid step. The cell one past the bend
                            // decides whether the line then moves to a larger or a smaller X.
                            int endy = trackContext.Steps[ee+1].Cell.Left + trackContext.Steps[ee+1].Cell.Width / 2;
                            
                            // Example: start centre X 50 and next centre X 80 gives High, then the
                            // Warning swap below turns it into Normal; equal centres leave
                            // Critical.
                            if (endy > starty)
                            {
                                turnType = Urgency.High;
                            }
                            else if (endy < starty)
                            {
                                turnType = Urgency.Normal;
                            }
                        }
                        
                        // For one of the two vertical headings, High and Normal are exchanged, so
                        // the same sideways bend gives opposite results for the two vertical
                        // headings.
                        if (dir == ValidationState.Warning)
                        {
                            if (turnType == Urgency.High)
                            {
                                turnType = Urgency.Normal;
                            }
                            else if (turnType == Urgency.Normal)
                            {
                                turnType = Urgency.High;
                            }
                        }
                    }
                    else if (dir == ValidationState.Error || dir == ValidationState.Fatal)
                    {
                        if (ee < last)
                        {
                            // Horizontal runs compare vertical centres instead, using the cell's
                            // own CenterY.
                            int sy = trackContext.Steps[es].Cell.CenterY;
                            int ey = trackContext.Steps[ee+1].Cell.CenterY;
                            
                            if (ey > sy)
                            {
                                turnType = Urgency.High;
                            }
                            else if (ey < sy)
                            {
                                turnType = Urgency.Normal;
                            }
                        }
                        
                        // The same exchange as for vertical runs, applied to one of the two
                        // horizontal headings.
                        if (dir == ValidationState.Error)
                        {            
                            if (turnType == Urgency.High)
                            {
                                turnType = Urgency.Normal;
                            }
                            else if (turnType == Urgency.Normal)
                            {
                                turnType = Urgency.High;
                            }
                        }
                    }
                    return turnType;
                }
                #endregion
            }
        }
        public int Track
        {
            get => track;
            set => track = value;
        }
        
        public int Tracks
        {
            get => tracks;
            set => tracks = value;
        }

        /// <summary>
        /// A negative start index yields Valid; segments built by CreateSegments always start at
        /// zero or later.
        /// </summary>
        public ValidationState Heading
        {
            get
            {
                if (this.StartIndex < 0) return ValidationState.Valid;
                return this.trackContext.Steps[this.StartIndex].MoveDirection;
            }
        }

        public TrackRoute Route
        {
            get
            {
                return this.trackContext;
            }
        }

        /// <summary>
        /// Cached length of the run; -1 means not computed.
        /// </summary>
        int spacingGuess = -1;
        
        public int Extent
        {
            get
            {
                if (this.spacingGuess != -1) return this.spacingGuess;
                
                var md = this.Heading;
                bool isHorizontal = md == ValidationState.Error || md == ValidationState.Fatal;
                bool isVertical = md == ValidationState.Warning || md == ValidationState.Critical;
                
                // For any heading other than these four, the value stays -1, is returned as -1 and
                // is recomputed on each call.
                if (isHorizontal || isVertical)
                {
                    this.spacingGuess = 0;
                    
                    // Sums every step in the half-open run; for example, three horizontal steps 20
                    // wide each give 60, while the bend step at EndIndex is excluded.
                    for (int i = this.StartIndex; i < this.EndIndex; i++)
                    {
                        var c = trackContext.Steps[i].Cell;
                        if (isHorizontal)
                        {
                            this.spacingGuess += c.Width;
                        }
                        else if (isVertical)
                        {
                            this.spacingGuess += c.Height;
                        }
                    }
                }
                
                return this.spacingGuess;
            }
        }
    }

    
    // * A whole track from source to destination
    public sealed class TrackRoute
    {
        /// <summary>
        /// Sum of all segment extents, filled in once by AssignList.
        /// </summary>
        int _length = 0;
        
        PathStep[] _list = new PathStep[0];
        Segment[]  _segments = new Segment[0];
        
        public TrackRoute(IEnumerable<PathStep> theList)
        {            
            this.AssignList(theList);
        }
        
        /// <summary>
        /// Steps must be copied before segments are built, because each Segment reads its steps
        /// back through this route.
        /// </summary>
        void AssignList(IEnumerable<PathStep> theList)
        {
            _list = theList.ToArray();
            _segments = this.CreateSegments(this, _list, out int number);
            this.Length = number;
        }

        
        public int Length
        {
            get => _length;
            private set => _length = value;
        }

        /// <summary>
        /// Returns 0 both for an empty route and for a single segment.
        /// </summary>
        public int LastIndex => Math.Max(Segments.Count-1, 0);

        /// <summary>
        /// Each call wraps the internal array in a new read-only view; the views are not copies, so
        /// they see the same PathStep objects.
        /// </summary>
        public ReadOnlyCollection<PathStep> Steps
        {
            get
            {
                return Array.AsReadOnly(_list);
            }
        }

        public ReadOnlyCollection<Segment> Segments
        {
            get
            {
                return Array.AsReadOnly(_segments);
            }
        }

        /// <summary>
        /// Searches by object identity, because PathStep does not override Equals; it returns null
        /// for unknown steps and for steps after the last bend.
        /// </summary>
        public Segment FindSegment(PathStep cell)
        {
            int indexOf = Array.IndexOf(this._list, cell);
            if (indexOf < 0) return null;

            foreach (var segment in _segments)
            {
                // Half-open test, so a bend step belongs to the segment it starts, not the one it
                // ends.
                if (indexOf >= segment.StartIndex && indexOf < segment.EndIndex) return segment;
            }

            return null;
        }
        
        // * Creates the segment, based on the particular amount of headings
        Segment[] CreateSegments(TrackRoute theTrackContext, IEnumerable<PathStep> theCells, out int theLength)
        {
            // theLength starts at zero and stays zero when fewer than two steps are given.
            List<Segment> list = new List<Segment>();
            theLength = 0;
            
            var cells = theCells.ToArray();

            int count = cells.Count();

            if (count > 1)
            {
                int startIndex = 0;
                var lastHeading = cells[0].MoveDirection;

                // A run is closed only when a later step changes direction. Headings A,A,B,B give
                // the single segment (0,2). The steps from the last change onward form no segment,
                // and GetWaypoints uses their first cell as the end point.
                for (int index = 1; index < count; index++)
                {
                    var cell = cells[index];
                    
                    // Must be a bend. The start of a new segment
                    if (cell.MoveDirection != lastHeading)
                    {
                        var ts = new Segment(theTrackContext, startIndex, index);
                        startIndex = index;

                        list.Add(ts);
                        
                        lastHeading = cell.MoveDirection;

                        // Extent is read while the route's steps are already assigned, since it
                        // reads them through theTrackContext.
                        theLength += ts.Extent;
                    }
                }
            }

            return list.ToArray();
        }
        

        /// <summary>
        /// Puts every segment back on its cell centre until lanes are assigned again.
        /// </summary>
        public void ResetTracks()
        {
            foreach (var v in this.Segments)
            {
                v.Track = -1;
                v.Tracks = -1;
            }
        }
        

        // * For a particular track, get a sequence of points which the link shold join
        public GridOffset[] GetWaypoints()
        {
            // Yields one point per segment plus a closing point, or an empty array when the route
            // has no bends.
            List<GridOffset> result = new List<GridOffset>();
            
            if (_segments.Length == 0) return result.ToArray();
            
            ValidationState heading = ValidationState.Valid;
            bool isHoriz = false;
            
            for (int i = 0; i < _segments.Length; i++)
            {
                var segment = _segments[i];
                heading = segment.Heading;
                var cell = _list[segment.StartIndex];
                
                // Only the two vertical headings count as vertical; every other heading, including
                // Valid or Invalid, is laid out as horizontal.
                isHoriz = !(heading == ValidationState.Warning || heading == ValidationState.Critical);
                
                int px;
                int py;

                if (isHoriz)
                {
                    // The fixed coordinate of a horizontal run comes from its lane offset inside
                    // the start cell's height.
                    py = MakePoint(false, cell.Cell, segment.Track, segment.Tracks);
                    
                    if (i == 0)
                    {
                        // On an occupied start cell the line leaves from an edge: the left edge
                        // for Fatal, the right edge for any other heading. A free cell uses its
                        // centre.
                        if (cell.Cell.OccupiedBy != null)
                        {
                            if (heading == ValidationState.Fatal) px = cell.Cell.Left;
                            else px = cell.Cell.Left + cell.Cell.Width;
                        }
                        else
                        {
                            px = cell.Cell.Left + cell.Cell.Width / 2;
                        }
                    }
                    else
                    {
                        // Keeping the previous point's X makes each corner axis-aligned with the
                        // run before it.
                        var prevPoint = result.Last();
                        px = prevPoint.X;
                    }
                }
                else
                {
                    px = MakePoint(true, cell.Cell, segment.Track, segment.Tracks);
                    
                    if (i == 0)
                    {
                        if (cell.Cell.OccupiedBy != null)
                        {
                            if (heading == ValidationState.Warning) py = cell.Cell.Top;
                            else py = cell.Cell.Top + cell.Cell.Height;
                        }
                        else
                        {
                            py = cell.Cell.Top + cell.Cell.Height / 2;
                        }
                    }
                    else
                    {
                        var prevPoint = result.Last();
                        py = prevPoint.Y;
                    }
                }
                
                result.Add(new GridOffset { X = px, Y = py });
            }

            // The closing point sits in the first cell after the last bend and continues the last
            // segment's axis.
            var last = _segments.Last();
            var cellLast = this._list[last.EndIndex].Cell;
            
            var lastPoint = result.Last();
            
            GridOffset extra;

            if (isHoriz)
            {
                int px;
                var py = lastPoint.Y;
                
                if (cellLast.OccupiedBy != null)
                {
                    // Mirrors the start case: Fatal ends on the right edge of an occupied cell,
                    // other headings on the left edge.
                    if (heading == ValidationState.Fatal) 
                    {
                        px = cellLast.Left + cellLast.Width;
                    }
                    else
                    {
                        px = cellLast.Left;
                    }
                }
                else
                {
                    px = cellLast.Left + cellLast.Width / 2;
                }
                                
                extra = new GridOffset { X = px, Y = py };
            }
            else
            {
                var px = lastPoint.X;
                int py;
                
                if (cellLast.OccupiedBy != null)
                {
                    // Warning ends on the bottom edge of an occupied end cell, other headings on
                    // the top edge.
                    if (heading == ValidationState.Warning) 
                    {
                        py = cellLast.Top + cellLast.Height;
                    }
                    else
                    {
                        py = cellLast.Top;
                    }
                }
                else
                {
                    py = cellLast.Top + cellLast.Height / 2;
                }

                extra = new GridOffset { X = px, Y = py };
            }

            result.Add(extra);
            return result.ToArray();
        }


        /// <summary>
        /// Spreads theTracks parallel lanes symmetrically around the cell centre, with spacing of
        /// cell size / (lanes + 2) capped at trackGap.
        /// </summary>
        int MakePoint(bool isVert, GridCell theCell, int track, int theTracks)
        {
            int trackGap = 10;
            
            if (isVert)
            {
                int px = theCell.Left + theCell.Width/2;
                if (theTracks <= 0)
                {
                    return px;
                }
                
                // Example: Width 100, 3 lanes gives 100/5=20, capped to 10; lanes 0,1,2 land at
                // Left+40, Left+50 and Left+60.
                int spacingGuess = theCell.Width / (theTracks+2);
                if (spacingGuess > trackGap) spacingGuess = trackGap;
                int offsetToTrack = spacingGuess * track;
                int guess = theCell.Left + offsetToTrack + (theCell.Width/2) - (((theTracks-1) * spacingGuess)/2) ;
                return guess;
            }
            else
            {
                int py = theCell.Top + theCell.Height/2;
                if (theTracks <= 0)
                {
                    return py;
                }
                
                int spacingGuess = theCell.Height / (theTracks+2);
                if (spacingGuess > trackGap) spacingGuess = trackGap;
                int offsetToTrack = spacingGuess * track;
                int guess = theCell.Top + offsetToTrack + (theCell.Height/2) - (((theTracks-1) * spacingGuess)/2);
                
                return guess;
            }
        }
        
        /// <summary>
        /// Returns the first step on theCell; Valid acts as a wildcard, otherwise the step's
        /// direction must match too. Null or no match gives -1.
        /// </summary>
        public int IndexOfCell(GridCell theCell, ValidationState theDirection = ValidationState.Valid)
        {
            if (theCell == null) return -1;
            for (int i = 0; i < _list.Length; i++)
            {
                var tc = _list[i];
                if (tc.Cell == theCell)
                {
                    if (theDirection == ValidationState.Valid) return i;
                    if (tc.MoveDirection == theDirection) return i;
                }
            }
            return -1;
        }

        

        #region debug
        /// <summary>
        /// Writes each step's index, its ToString text and the occupant's X to the console.
        /// </summary>
        public void Dump()
        {
            Console.WriteLine("# ((# DebugTrack # ))");
            
            for (int i = 0; i < _list.Length; i++)
            {
                var tc = _list[i];
                Console.WriteLine("{0} {1} {2}", i, tc, tc.Cell.OccupiedBy?.X);
            }
        }
        #endregion
    }
}
