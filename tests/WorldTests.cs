using Xunit;

public class WorldTests
{
    // Highest solid row of each column, or -1 when it is empty.
    private static int[] Tops(WorldTileMap world)
    {
        int[] tops = new int[world.firstMap.GetLength(1)];
        for (int x = 0; x < tops.Length; x++)
        {
            tops[x] = -1;
            for (int y = world.firstMap.GetLength(0) - 1; y >= 0 && tops[x] < 0; y--)
            {
                if (world.firstMap[y, x] == 1)
                {
                    tops[x] = y;
                }
            }
        }
        return tops;
    }

    [Fact]
    public void Ready_draws_the_landscape_solid_from_its_ground_down()
    {
        WorldTileMap world = new WorldTileMap();
        world._Ready();

        int[] tops = Tops(world);
        Assert.Equal(1000, tops.Length);
        for (int x = 0; x < 1000; x++)
        {
            if (x > 0)
            {
                Assert.InRange(tops[x] - tops[x - 1], -1, 1);
            }
            for (int y = 0; y < 500; y++)
            {
                Assert.Equal(y < 499 - tops[x] ? -1 : 0, world.GetCell(x, y));
            }
        }
    }

    [Fact]
    public void Landscape_has_one_surface_cell_a_column_and_steps_of_one_row()
    {
        WorldTileMap world = new WorldTileMap();
        world.generateLandscape(500, 1000);

        int[] tops = Tops(world);
        for (int x = 0; x < 1000; x++)
        {
            int cells = 0;
            for (int y = 0; y < 500; y++)
            {
                cells += world.firstMap[y, x];
            }
            Assert.Equal(1, cells);
            if (x > 0)
            {
                Assert.InRange(tops[x] - tops[x - 1], -1, 1);
            }
        }
    }

    [Fact]
    public void Mountains_raise_a_ridge_anywhere_on_the_map_and_keep_the_surface()
    {
        // 600 mountains, many of them near an edge, where they are cut off by it.
        for (int run = 0; run < 200; run++)
        {
            WorldTileMap world = new WorldTileMap();
            world.generateLandscape(500, 1000);
            int[] surface = Tops(world);

            world.createMountains(3);

            int[] tops = Tops(world);
            int highest = 0;
            for (int x = 0; x < 1000; x++)
            {
                Assert.Equal(1, world.firstMap[surface[x], x]);
                highest = System.Math.Max(highest, tops[x] - surface[x]);
            }
            Assert.InRange(highest, 15, 499);
        }

        // Mountains on mountains, up to the top row, with flanks that end on the ground.
        WorldTileMap stacked = new WorldTileMap();
        stacked.generateLandscape(500, 1000);
        int[] ground = Tops(stacked);
        stacked.createMountains(40);
        Assert.Contains(499, Tops(stacked));
        for (int x = 0; x < 1000; x++)
        {
            for (int y = 0; y < ground[x]; y++)
            {
                Assert.Equal(0, stacked.firstMap[y, x]);
            }
        }
    }

    [Fact]
    public void Filling_makes_each_column_solid_from_its_top_down_to_row_0()
    {
        WorldTileMap world = new WorldTileMap();
        world.createFinishedMap(1000, 500, 3);
        int[] tops = Tops(world);

        world.fillInGaps();

        for (int x = 0; x < 1000; x++)
        {
            for (int y = 0; y < 500; y++)
            {
                Assert.Equal(y <= tops[x] ? 1 : 0, world.firstMap[y, x]);
            }
        }
    }

    [Fact]
    public void Partial_map_digs_caves_below_the_surface_of_landscape_and_mountains()
    {
        WorldTileMap world = new WorldTileMap();
        world.createPartialMap(1000, 500, true, 0, false);
        int[] landscape = Tops(world);
        world.createPartialMap(1000, 500, false, 2, false);
        int[] surface = Tops(world);

        world.createPartialMap(1000, 500, false, 0, true);

        Assert.Equal(surface, Tops(world));
        int caveCells = 0;
        int highest = 0;
        for (int x = 0; x < 1000; x++)
        {
            highest = System.Math.Max(highest, surface[x] - landscape[x]);
            Assert.Equal(1, world.firstMap[0, x]);
            for (int y = 0; y < surface[x]; y++)
            {
                caveCells += 1 - world.firstMap[y, x];
            }
        }
        Assert.InRange(highest, 15, 499);
        Assert.InRange(caveCells, 1, 5 * 300);
    }
}
