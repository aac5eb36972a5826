using Godot;
using System;
using System.Linq;

/// <summary>
/// Plays the engine's part: draws the world and prints it coarsely, then runs the player one frame
/// of 1/60 s per line of standard input, whose words are the held actions, the contacts and the
/// touching sensor areas.
/// </summary>
public static class Program
{
    public static void Main()
    {
        WorldTileMap world = new WorldTileMap();
        world._Ready();
        //One character for each 10th column of each 10th screen row
        for (int y = 0; y < 500; y += 10)
        {
            string line = "";
            for (int x = 0; x < 1000; x += 10)
            {
                line += world.GetCell(x, y) == 0 ? "#" : ".";
            }
            Console.WriteLine(line);
        }

        Player player = new Player();
        player._Ready();
        int frame = 0;
        string input;
        while ((input = Console.ReadLine()) != null)
        {
            string[] words = input.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            foreach (string action in new[] { "move_left", "move_right", "jump" })
            {
                if (words.Contains(action))
                {
                    Input.ActionPress(action);
                }
                else
                {
                    Input.ActionRelease(action);
                }
            }
            player.OnFloor = words.Contains("floor");
            player.OnWall = words.Contains("wall");
            player.OnCeiling = words.Contains("ceiling");

            //As the scene's foot and body areas would signal
            if (words.Contains("foot"))
            {
                player._on_Block1Area_body_entered(world);
            }
            else
            {
                player._on_Block1Area_body_exited(world);
            }
            if (words.Contains("body"))
            {
                player._on_Block2Area_body_entered(world);
            }
            else
            {
                player._on_Block2Area_body_exited(world);
            }

            //Physics first, then the frame, in Godot's order
            player._PhysicsProcess(1f / 60);
            player._Process(1f / 60);
            frame++;
            Console.WriteLine("frame " + frame + " position " + player.Position + " velocity " + player.GetVelocity() + " jumping " + player.IsJumping() + " stepping " + player.IsStepping());
        }
    }
}
