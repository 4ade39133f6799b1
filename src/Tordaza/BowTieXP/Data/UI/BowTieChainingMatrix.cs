/*
 * Builds a square matrix showing which hazards are chained, meaning a threat or consequence of one
 * hazard names another listed hazard as its equivalent top event. A constructor gathers the hazard
 * list once. PopulateGrid then walks each hazard's threats and consequences, and PopulateGridCell
 * records every link in both mirrored cells. Each cell works out its Coloring on demand from its
 * relations, and the finished grid is also printed to the console as a text table.
 */
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Data.UI
{
    public class BowTieChainingMatrix
    {
        public List<Hazard> Hazards { get; private set; }
        /// <summary>
        /// Indexed [i, j] by positions in Hazards; a cell stays null when the two hazards have no
        /// link in either direction.
        /// </summary>
        public Cell[,] Grid { get; private set; }

        /// <summary>
        /// Hazards are taken group by group in container order, and grid indexes follow that order.
        /// </summary>
        public BowTieChainingMatrix(BowTieCaseFile btf)
        {
            Hazards = new List<Hazard>();
            foreach (var grp in btf.BowTieGroupContainer.BowTieGroups)
            {
                foreach (var haz in grp.Hazards)
                {
                    Hazards.Add(haz);
                }
            }
            this.Grid = PopulateGrid();
        }

        public BowTieChainingMatrix(List<Hazard> hazs)
        {
            this.Hazards = new List<Hazard>();
            Hazards.AddRange(hazs);
            this.Grid = PopulateGrid();
        }

        /// <summary>
        /// One matrix entry pairing first-index hazard X with second-index hazard Y; Relations can
        /// hold several links, such as one from each side.
        /// </summary>
        public class Cell
        {
            public Hazard X { get; private set; }
            public Hazard Y { get; private set; }
            public List<Relation> Relations { get; private set; }

            public Cell(Hazard x, Hazard y)
            {
                Relations = new List<Relation>();
                this.X = x;
                this.Y = y;
            }

            /// <summary>
            /// Judged from X's side: a consequence owned by X, or a threat owned by Y, gives
            /// RedLeft; a threat owned by X, or a consequence owned by Y, gives BlueUp. For a
            /// consequence of A chained to B, cell [A,B] is RedLeft and its mirror [B,A] is BlueUp.
            /// A relation owned by neither hazard yields None.
            /// </summary>
            public ColoringEnum Coloring
            {
                get
                {
                    var coloring = ColoringEnum.None;
                    foreach (var rel in Relations)
                    {
                        var rel2 = rel;
                        ColoringEnum colorVal = ColoringEnum.None;
                        if (this.X == rel2.ConsOrThreat.Parent)
                        {
                            switch(rel2.ConsOrThreat)
                            {
                                case Consequence cons:
                                    colorVal = ColoringEnum.RedLeft;
                                    break;
                                default:
                                    colorVal = ColoringEnum.BlueUp;
                                    break;
                            }

                        }
                        else if (this.Y == rel2.ConsOrThreat.Parent)
                        {
                            switch (rel2.ConsOrThreat)
                            {
                                case Consequence cons:
                                    colorVal = ColoringEnum.BlueUp;
                                    break;
                                default:
                                    colorVal = ColoringEnum.RedLeft;
                                    break;
                            }
                        }

                        // The first relation sets the color; any later different value, None
                        // included, makes it Both and ends the loop.
                        if (coloring == ColoringEnum.None)
                        {
                            coloring = colorVal;
                        }
                        else if (coloring != colorVal)
                        {
                            coloring = ColoringEnum.Both;
                            break;
                        }
                    }
                    return coloring;
                }
            }
        }

        /// <summary>
        /// Holds the threat or consequence whose equivalent top event created the link; its Parent
        /// decides the cell's coloring.
        /// </summary>
        public class Relation
        {
            public Entity ConsOrThreat{get;set;}

            public Relation()
            { }
        }

        public enum ColoringEnum
        {
            None,
            RedLeft,
            BlueUp,
            Both
        }

        private Cell[,] PopulateGrid()
        {
            var grid = new Cell[Hazards.Count, Hazards.Count];

            // With no hazards the empty grid is returned at once and nothing is printed.
            if (Hazards.Count == 0)
            {
                return grid;
            }

            for (int i = 0; i < Hazards.Count; i++)
            {
                var hazard = Hazards[i];
                foreach (var threat in hazard.Threats)
                {
                    // A link is made only when the equivalent top event is set and also found in
                    // Hazards; other targets are skipped.
                    if (!threat.EquivalentTopEvent.IsNullValue)
                    {
                        var equivalentHazard = threat.EquivalentTopEvent;
                        // IndexOf returns the first match, so a hazard listed twice is linked only
                        // at its first index.
                        var equivalentHazardIdx = Hazards.IndexOf(equivalentHazard);
                        if (equivalentHazardIdx >= 0)
                        {
                            PopulateGridCell(grid, i, hazard, threat, equivalentHazard, equivalentHazardIdx);
                        }
                    }
                }
                foreach (var cons in hazard.Consequences)
                {
                    if (!cons.EquivalentTopEvent.IsNullValue)
                    {
                        var equivalentHazard = cons.EquivalentTopEvent;
                        var equivalentHazardIdx = Hazards.IndexOf(equivalentHazard);
                        if (equivalentHazardIdx >= 0)
                        {
                            PopulateGridCell(grid, i, hazard, cons, equivalentHazard, equivalentHazardIdx);
                        }
                    }
                }
            }

            PrintCellsToConsole(grid);

            return grid;
        }

        /// <summary>
        /// Adds a separate Relation to [indexOfX, indexOfY] and to [indexOfY, indexOfX], creating
        /// each cell on first use. A hazard linked to itself puts both relations in one diagonal
        /// cell.
        /// </summary>
        private void PopulateGridCell(Cell[,] grid, int indexOfX, Hazard hazX, Entity consOrThreat, Hazard hazY, int indexOfY)
        {
            // cell X,Y
            var rel = new Relation()
            {
                ConsOrThreat = consOrThreat
            };
            if (grid[indexOfX, indexOfY] == null)
                grid[indexOfX, indexOfY] = new Cell(hazX, hazY);
            grid[indexOfX, indexOfY].Relations.Add(rel);
            // cell Y,X
            var rel2 = new Relation()
            {
                ConsOrThreat = consOrThreat
            };
            if (grid[indexOfY, indexOfX] == null)
                grid[indexOfY, indexOfX] = new Cell(hazY, hazX);
            grid[indexOfY, indexOfX].Relations.Add(rel2);
        }

        /// <summary>
        /// Prints a header of column numbers, then one line per second index y, with the first
        /// index x running across; fields are padded to seven characters and ended by '|'.
        /// </summary>
        private void PrintCellsToConsole(Cell[,] grid)
        {
            int width = 7;

            for (int y = -1; y < grid.GetLength(1); y++)
            {
                System.Console.WriteLine();
                for (int x = -1; x < grid.GetLength(0); x++)
                {
                    if (x == -1)
                    {
                        if (y >= 0)
                        {
                            System.Console.Write(y.ToString().PadLeft(width));
                            System.Console.Write("|");
                        }
                        else
                        {
                            System.Console.Write(("").PadLeft(width) + "|");
                        }
                        continue;
                    }
                    if (y == -1)
                    {
                        System.Console.Write(x.ToString().PadLeft(width));
                        System.Console.Write("|");
                        continue;
                    }

                    // Empty cells print as blanks so the columns stay aligned.
                    if (grid[x, y] == null)
                    {
                        System.Console.Write(("").PadLeft(width) + "|");
                    }
                    else
                    {
                        var str = grid[x, y].Coloring.ToString();
                        System.Console.Write(str.PadRight(width));
                        System.Console.Write("|");
                    }
                }
            }
        }
    }
}
