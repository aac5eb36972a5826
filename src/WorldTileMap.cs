/*
 * Builds a random 2D terrain as a grid of 0 and 1 cells and copies it into the tile map when the
 * node is ready. firstMap is indexed [row, column] with row 0 at the bottom, so a larger row means
 * higher ground, and the other methods find the surface through getCurrentHeight.
 * generateLandscape must run first because it sets sizeX, sizeY and firstMap. createMountains and
 * createCaves then edit that grid, and fillInGaps makes every column solid from its top cell down
 * to row 0.
 */
using Godot;
using System;

public class WorldTileMap : TileMap
{

    public int[, ] firstMap;
    private int sizeX;
    private int sizeY;
    // new Random() made back to back can share a time-based seed, so each one is seeded from here.
    private static Random rngSeeds = new Random();
    public override void _Ready()
    {
        createFinishedMap(1000, 500, 0);
        fillInGaps();
        Clear();
        for (int i = 0; i < sizeY; i++)
        {
            for (int j = 0; j < sizeX; j++)
            {
                int tile;
                // Rows are flipped because tile map y grows downward, so array row sizeY - 1
                // becomes tile row 0. Solid cells get tile 0 and empty ones get -1, which leaves
                // the cell without a tile.
                if (firstMap[sizeY - 1 - i, j] == 0)
                {
                    tile = -1;
                }
                else
                {
                    tile = 0;
                }
                SetCell(j, i, tile);
            }
        }
    }
    public void generateLandscape(int sizeY, int sizeX)
    {
        Random rngLandscape = new Random(rngSeeds.Next());
        Random rngBlock = new Random(rngSeeds.Next());
        this.sizeX = sizeX;
        this.sizeY = sizeY;
        firstMap = new int[sizeY, sizeX];
        int _tempHeight = 400;
        float _tempTendency = 50;
        float _tempTendencyAccel = 1;
        float _tempTendencyAccelSide = 1;
        for (int i = 0; i < sizeX;)
        {
            int rngPathLength = rngBlock.Next(30) + 3;//randomnumber between 3-32
            // A segment is drawn only when it fits before the last column; otherwise one cell is
            // placed at the unchanged height, so the final columns come out flat.
            if (rngPathLength + i < sizeX)
            {
                int rngValue = rngLandscape.Next(100);
                // _tempTendency is the percent chance of stepping down, and each step moves it
                // against the current streak. After an up step, a down step makes
                // _tempTendencyAccelSide 20 * 1.1 = 22 and the chance 70 - 22 = 48%, and each
                // further down step multiplies by 1.1 again. After 14 steps the same way, the
                // clamp makes the next turn certain.
                if (rngValue < _tempTendency)
                {
                    _tempTendencyAccel = 20;
                    _tempTendency = 70;
                    _tempTendencyAccelSide *= 1.1f;
                    _tempHeight--;
                    _tempTendency -= _tempTendencyAccelSide;
                }
                else
                {
                    _tempTendencyAccelSide = 20;
                    _tempTendency = 30;
                    _tempTendencyAccel *= 1.1f;
                    _tempHeight++;
                    _tempTendency += _tempTendencyAccel;
                }
                if (_tempTendency > 100)
                {
                    _tempTendency = 100;
                }
                if (_tempTendency < -1)
                {
                    _tempTendency = -1;
                }
                for (int j = 0; j < rngPathLength; j++)
                {
                    firstMap[_tempHeight, i] = 1;

                    i++;
                }
            }
            else
            {
                firstMap[_tempHeight, i] = 1;
                i++;
            }
        }
        

    }
    /// <summary>
    /// Each mountain is a ridge of mountainMinWidth columns placed above the surface. Two falling
    /// slopes run right from its end and left from its start until they meet the ground or the map
    /// edge. Only these outline cells are set, so fillInGaps is needed to make the mountain solid.
    /// </summary>
    public void createMountains(int mountainNumber)
    {
        Random rngMountainSpawnX = new Random(rngSeeds.Next());
        Random rngMountainWidth = new Random(rngSeeds.Next());
        Random rngMountainStartheight = new Random(rngSeeds.Next());
        Random rngMountainStyle = new Random(rngSeeds.Next());
        Random rngMountainForm = new Random(rngSeeds.Next());
        bool noNumberFound;
        for (int i = 0; i < mountainNumber; i++)
        {
            int randomStyle = rngMountainStyle.Next(1);//always 0
            int coordinateX = rngMountainSpawnX.Next(sizeX);//everywhere possible
            int mountainMinWidth = 30 + rngMountainWidth.Next(20);//30 - 49 wide
            // Higher row index means higher ground, so this puts the start 15-34 rows above the
            // surface, but no higher than the top row.
            int coordinateY = Math.Min(getCurrentHeight(coordinateX) + rngMountainStartheight.Next(20) + 15, sizeY - 1);
            if(randomStyle == 0)
            {
                //Climb up
                for (int j = coordinateX; j < mountainMinWidth + coordinateX && j < sizeX; j++)
                {
                    firstMap[coordinateY, j] = 1;
                    // Per column, 0-13 raises the ridge one row (14%), 14-17 two rows (4%), 18-25
                    // lowers it one row (8%), 26-29 two rows (4%), and the other 70% keep it
                    // level, so it rises about 0.06 rows per column on average.
                    int tempShapeD = rngMountainForm.Next(100);
                    if (tempShapeD < 14)
                    {
                        coordinateY++;
                    }
                    else if (13 < tempShapeD && tempShapeD < 18)
                    {
                        coordinateY += 2;
                    }
                    else if (17 < tempShapeD && tempShapeD < 26)
                    {
                        coordinateY--;
                    }
                    else if (25 < tempShapeD && tempShapeD < 30)
                    {
                        coordinateY -= 2;
                    }
                    coordinateY = Math.Min(coordinateY, sizeY - 1);
                }
                //RIGHT
                noNumberFound = true;
                int nextCoordinateX = coordinateX + mountainMinWidth;
                int sameNumber = 1;
                // Goes down to the right until it reaches the top of a column or goes below it;
                // sameNumber == 1 guards the steeper drops so they only follow single-cell steps.
                while (noNumberFound)
                {
                    // Each round lowers the slope and picks the next flat run length. 0-27 drops
                    // one row then runs 4-6 cells, and 36-59 drops one row then runs 7-8 cells.
                    // 28-35 and 60-66 drop two or three rows for one cell each. Blocked steep
                    // picks and 67-99 drop one row for one cell.
                    int tempShapeD = rngMountainForm.Next(100);
                    if (tempShapeD < 28)
                    {
                        coordinateY--;
                        sameNumber = rngMountainWidth.Next(3) + 4;
                    }
                    else if (27 < tempShapeD && tempShapeD < 36 && sameNumber == 1)
                    {
                        coordinateY -= 2;
                        sameNumber = 1;
                    }
                    else if (35 < tempShapeD && tempShapeD < 60)
                    {
                        coordinateY--;
                        sameNumber = rngMountainWidth.Next(2) + 7;
                    }
                    else if (59 < tempShapeD && tempShapeD < 67 && sameNumber == 1)
                    {
                        coordinateY -= 3;
                        sameNumber = 1;
                    }
                    else
                    {
                        coordinateY--;
                        sameNumber = 1;
                    }
                    for (int j = 0; j < sameNumber; j++)
                    {
                        // The test runs before each write, so every written cell lies above the
                        // column's current top; since an empty column reads as 0, the slope also
                        // ends at row 0.
                        if (nextCoordinateX >= sizeX || coordinateY <= getCurrentHeight(nextCoordinateX))
                        {
                            noNumberFound = false;
                            break;
                        }
                        else
                        {
                            firstMap[coordinateY, nextCoordinateX] = 1;
                            nextCoordinateX++;

                        }
                    }
                }
                //LEFT
                noNumberFound = true;
                nextCoordinateX = coordinateX - 1;
                sameNumber = 1;
                // The left slope starts from the top of the ridge's first column, which is the
                // ridge's starting row unless an earlier mountain left a higher cell there, not
                // from the ridge's peak.
                coordinateY = getCurrentHeight(coordinateX);
                Console.Write(coordinateY);
                while (noNumberFound)
                {
                    int tempShapeD = rngMountainForm.Next(100);
                    if (tempShapeD < 28)
                    {
                        coordinateY--;
                        sameNumber = rngMountainWidth.Next(3) + 4;
                    }
                    else if (27 < tempShapeD && tempShapeD < 36 && sameNumber == 1)
                    {
                        coordinateY -= 2;
                        sameNumber = 1;
                    }
                    else if (35 < tempShapeD && tempShapeD < 60)
                    {
                        coordinateY--;
                        sameNumber = rngMountainWidth.Next(2) + 7;
                    }
                    else if (59 < tempShapeD && tempShapeD < 67 && sameNumber == 1)
                    {
                        coordinateY -= 3;
                        sameNumber = 1;
                    }
                    else
                    {
                        coordinateY--;
                        sameNumber = 1;
                    }
                    for (int j = 0; j < sameNumber; j++)
                    {
                        if (nextCoordinateX < 0 || coordinateY <= getCurrentHeight(nextCoordinateX))
                        {
                            noNumberFound = false;
                            break;
                        }
                        else
                        {
                            firstMap[coordinateY, nextCoordinateX] = 1;
                            nextCoordinateX--;

                        }
                    }
                }
                
            }
        }
    }
    /// <summary>
    /// For each column, scans from the top row down and sets every cell from the first solid one to
    /// row 0, so holes beneath a column's top become solid.
    /// </summary>
    public void fillInGaps()
    {
        for (int i = 0; i < sizeX; i++)
        {
            bool filling = false;
            for (int j = (sizeY - 1); j >= 0; j--)
            {
                if(firstMap[j,i] == 1)
                {
                    filling = true;
                }
                if (filling)
                {
                    firstMap[j, i] = 1;
                }
            }
        }
    }
    /// <summary>
    /// Returns the highest solid row in the column; an empty column also gives 0, the same as a
    /// column solid only at row 0.
    /// </summary>
    private int getCurrentHeight(int CoordinateX)
    {
        for (int i = (sizeY - 1); i >= 0; i--)
        {
            if(firstMap[i,CoordinateX] == 1)
            {
                return i;
            }
        }
        return 0;
    }
    /// <summary>
    /// Fills the ground in, then digs a few caves into it as random walks of empty cells, keeping
    /// each column's surface cell and row 0 solid.
    /// </summary>
    public void createCaves()
    {
        Random rngCaves = new Random(rngSeeds.Next());
        // The fill has to come before carving, because fillInGaps sets everything below each
        // column's top and would close the caves again if run afterwards.
        fillInGaps();
        for (int i = 0; i < sizeX / 200; i++)//5 caves per 1000 columns
        {
            int coordinateX = rngCaves.Next(sizeX);
            int coordinateY = getCurrentHeight(coordinateX) - rngCaves.Next(20) - 10;//10 - 29 rows under the surface
            for (int j = 0; j < 300; j++)
            {
                if (0 < coordinateY && coordinateY < getCurrentHeight(coordinateX))
                {
                    firstMap[coordinateY, coordinateX] = 0;
                }
                // 0 moves left, 1 right, 2 down and 3 up; a move past the grid edge is skipped for
                // that step, so the walker stays inside the grid and carves at most 300 cells.
                int tempDirection = rngCaves.Next(4);
                if (tempDirection == 0 && coordinateX > 0)
                {
                    coordinateX--;
                }
                else if (tempDirection == 1 && coordinateX < sizeX - 1)
                {
                    coordinateX++;
                }
                else if (tempDirection == 2 && coordinateY > 0)
                {
                    coordinateY--;
                }
                else if (tempDirection == 3 && coordinateY < sizeY - 1)
                {
                    coordinateY++;
                }
            }
        }
    }
    public void createFabrics() { 

    }
    /// <summary>
    /// Runs the steps in the fixed order landscape, mountains, caves. With firstLandscape false, a
    /// grid from an earlier generateLandscape call must already exist, since the later steps use
    /// firstMap and the stored sizes, not the sizes passed here.
    /// </summary>
    public void createPartialMap(int sizeX, int sizeY, bool firstLandscape, int mountains, bool caves)
    {
        if (firstLandscape == true)
        {

            generateLandscape(sizeY, sizeX);
        }
        if (mountains > 0)
        {
            createMountains(mountains);
        }
        if (caves == true)
        {
            createCaves();
        }
    }
    /// <summary>
    /// Produces only the outlines of the surface and mountains; _Ready runs fillInGaps afterwards
    /// to make the ground solid.
    /// </summary>
    public void createFinishedMap(int sizeX, int sizeY, int mountainNumber)
    {
        generateLandscape(sizeY, sizeX);
        createMountains(mountainNumber);
    }
}
