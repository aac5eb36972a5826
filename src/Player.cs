using Godot;
using System;

/// <summary>
/// Player-controlled character reading the move_left, move_right and jump actions, with foot and
/// body sensor areas used to decide on stepping.
/// </summary>
public class Player : Character
{
    private bool _touchingBlock1 = false;           //true if foot is touching something
    private bool _touchingBlock2 = false;           //true if body is touching something
    private float _deltaLastJump = 0;               //time since last jump

    //handle initial ready state
    public override void _Ready()
    {
        base._Ready();
    }

    //Happens every frame (delta in seconds)
    public override void _Process(float delta)
    {
        base._Process(delta);

        _deltaLastJump += delta;

        //Left right movement
        ShallRunLeft = Input.IsActionPressed("move_left");
        ShallRunRight = Input.IsActionPressed("move_right");

        //Jumping
        if (Input.IsActionPressed("jump"))
        {
            // Requires 0.25 s between jump starts; holding the key keeps ShallJump on while a jump
            // is still in progress, which lets it reach full height.
            if (_deltaLastJump > 0.25 && IsOnFloor())
            {
                ShallJump = true;
                _deltaLastJump = 0;
            }
            else if (!IsJumping())
            {
                ShallJump = false;
            }
        }
        else
        {
            ShallJump = false;
        }

        GD.Print(_touchingBlock1, _touchingBlock2, IsStepping(), IsJumping());

        //Step up onto a low block when the foot touches it but the body does not
        if (_touchingBlock1 && !_touchingBlock2 && !IsStepping() && !IsJumping() && Math.Abs(GetVelocity().y) < 50)
        {
            if ((ShallRunLeft && GetVelocity().x <= 0) || ShallRunRight && GetVelocity().x >= 0)
            {
                // Negative means upward: 50 units at StepSpeed.
                StepOn(-50);
            }
        }
    }

    //Happens every physics step
    public override void _PhysicsProcess(float delta)
    {
        //Stop at walls that are too high to step onto
        if (IsOnWall() && !IsStepping() && _touchingBlock2)
        {
            SetVelocityX(0);
        }

        //calculate physics
        base._PhysicsProcess(delta);
    }

    //No regeneration shortly after damage, double regeneration when standing still
    protected override float CalcSpecialRegenerationMultiplier(float deltaDamage)
    {
        // 0 within 5 s of damage, 2 when horizontally still, else 1.
        return deltaDamage < 5 ? 0 : GetVelocity().x == 0 ? 2 : 1;
    }

    //Collision methods
    public void _on_Block1Area_body_entered(Godot.Node2D body)
    {
        _touchingBlock1 = true;
    }

    public void _on_Block2Area_body_entered(Godot.Node body)
    {
        _touchingBlock2 = true;
    }

    public void _on_Block1Area_body_exited(Godot.Node body)
    {
        _touchingBlock1 = false;
    }

    public void _on_Block2Area_body_exited(Godot.Node body)
    {
        _touchingBlock2 = false;
    }
}
