using Godot;
using Xunit;

// Input is shared by all players, so these tests run one after another in this class.
public class PlayerTests
{
    private readonly Player player = new Player();
    private readonly Node2D block = new Node2D();

    public PlayerTests()
    {
        Input.ActionRelease("move_left");
        Input.ActionRelease("move_right");
        Input.ActionRelease("jump");
        player._Ready();
        player.OnFloor = true;
    }

    // A frame reads the actions in _Process, so the physics tick of the next frame acts on them.
    private void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            player._PhysicsProcess(1f / 60);
            player._Process(1f / 60);
        }
    }

    [Fact]
    public void Running_accelerates_to_run_speed_and_brakes_to_a_stop()
    {
        Input.ActionPress("move_right");
        Frames(2);
        Assert.Equal(40, player.GetVelocity().x);
        Frames(20);
        Assert.Equal(500, player.GetVelocity().x);

        Input.ActionRelease("move_right");
        Input.ActionPress("move_left");
        Frames(2);
        Assert.Equal(500 - 40 - 35, player.GetVelocity().x);

        Input.ActionPress("move_right");
        Frames(2);
        Assert.Equal(350 - 35, player.GetVelocity().x);

        Input.ActionRelease("move_left");
        Input.ActionRelease("move_right");
        Frames(3);
        Assert.Equal(280 - 2 * 35, player.GetVelocity().x);
        Frames(10);
        Assert.Equal(0, player.GetVelocity().x);

        player.OnFloor = false;
        Input.ActionPress("move_right");
        Frames(2);
        Assert.Equal(30, player.GetVelocity().x);
        Input.ActionRelease("move_right");
        Frames(2);
        Assert.Equal(60 - 10, player.GetVelocity().x);
    }

    [Fact]
    public void Jump_holds_its_speed_for_its_time_and_ends_on_release_or_ceiling()
    {
        float jumpVelocity = -(50000 * (1f / 60));
        Frames(16);

        //No jump starts in the air
        Input.ActionPress("jump");
        Frames(1);
        player.OnFloor = false;
        Frames(1);
        Assert.False(player.IsJumping());

        //Held to full height: about 0.3 s
        Input.ActionRelease("jump");
        player.OnFloor = true;
        Frames(16);
        Input.ActionPress("jump");
        Frames(2);
        Assert.True(player.IsJumping());
        player.OnFloor = false;
        Frames(17);
        Assert.True(player.IsJumping());
        Assert.Equal(jumpVelocity, player.GetVelocity().y);
        Frames(1);
        Assert.False(player.IsJumping());

        //Released early
        Input.ActionRelease("jump");
        player.OnFloor = true;
        Frames(1);
        Input.ActionPress("jump");
        Frames(2);
        player.OnFloor = false;
        Frames(3);
        Input.ActionRelease("jump");
        Frames(2);
        Assert.False(player.IsJumping());
        Assert.Equal(jumpVelocity + 50, player.GetVelocity().y, 3);

        //Ended by a ceiling
        player.OnFloor = true;
        Frames(16);
        Input.ActionPress("jump");
        Frames(2);
        player.OnFloor = false;
        Frames(2);
        player.OnCeiling = true;
        Frames(1);
        Assert.False(player.IsJumping());
        Assert.Equal(50, player.GetVelocity().y, 3);
    }

    [Fact]
    public void Gravity_pulls_up_to_max_fall_speed_and_the_floor_clears_it()
    {
        player.OnFloor = false;
        Frames(1);
        Assert.Equal(50, player.GetVelocity().y, 3);
        Frames(30);
        Assert.Equal(1250, player.GetVelocity().y);
        float fallen = player.Position.y;

        player.OnFloor = true;
        Frames(1);
        Assert.Equal(0, player.GetVelocity().y);
        Assert.Equal(fallen, player.Position.y);
    }

    [Fact]
    public void Step_moves_up_fifty_at_step_speed_but_not_mid_jump()
    {
        player.OnFloor = false;
        player.StepOn(-50);
        Frames(3);
        Assert.True(player.IsStepping());
        Assert.Equal(-1000, player.GetVelocity().y);
        Frames(1);
        Assert.False(player.IsStepping());
        Assert.Equal(0, player.GetVelocity().y);
        Assert.Equal(-50, player.Position.y, 3);

        player.OnFloor = true;
        Frames(16);
        Input.ActionPress("jump");
        Frames(2);
        player.StepOn(-50);
        Assert.True(player.IsJumping());
        Assert.False(player.IsStepping());
    }

    [Fact]
    public void Actions_set_the_direction_and_jumps_start_at_most_every_quarter_second()
    {
        Input.ActionPress("move_left");
        Frames(2);
        Assert.Equal(-40, player.GetVelocity().x);
        Input.ActionRelease("move_left");

        Input.ActionPress("jump");
        Frames(12);
        Assert.False(player.IsJumping());
        Frames(4);
        Assert.True(player.IsJumping());

        Input.ActionRelease("jump");
        Frames(2);
        Input.ActionPress("jump");
        Frames(5);
        Assert.False(player.IsJumping());
        Frames(12);
        Assert.True(player.IsJumping());
    }

    [Fact]
    public void Foot_touching_without_body_steps_up_toward_the_block()
    {
        player._on_Block1Area_body_entered(block);
        Frames(2);
        Assert.False(player.IsStepping());

        Input.ActionPress("move_right");
        player._on_Block2Area_body_entered(block);
        Frames(2);
        Assert.False(player.IsStepping());

        player._on_Block2Area_body_exited(block);
        Frames(1);
        Assert.True(player.IsStepping());
    }

    [Fact]
    public void Body_touching_a_wall_stops_the_run()
    {
        player.OnWall = true;
        player._on_Block1Area_body_entered(block);
        player._on_Block2Area_body_entered(block);
        Input.ActionPress("move_right");
        Frames(5);
        Assert.Equal(40, player.GetVelocity().x);
        Assert.Equal(0, player.Position.x);

        player._on_Block1Area_body_exited(block);
        player._on_Block2Area_body_exited(block);
        Frames(2);
        Assert.Equal(120, player.GetVelocity().x);
    }

    [Fact]
    public void Regeneration_waits_five_seconds_after_damage_and_doubles_when_still()
    {
        player.Set("IsRegenerationOn", true);
        player.Set("RegenerationPerSecond", 6f);
        Frames(360);
        player.Damage(30);
        Frames(290);
        Assert.Equal(70, player.GetCurrentHealth());

        Frames(30);
        float health = player.GetCurrentHealth();
        Frames(60);
        Assert.Equal(health + 12, player.GetCurrentHealth(), 3);

        Input.ActionPress("move_right");
        Frames(1);
        health = player.GetCurrentHealth();
        Frames(60);
        Assert.Equal(health + 6, player.GetCurrentHealth(), 3);
    }
}
