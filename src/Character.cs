/*
 * Moves a 2D kinematic body and tracks its health. Each physics frame, _PhysicsProcess runs the
 * jump, gravity, run and step calculations on the shared Velocity and then moves the body with
 * MoveAndSlide. Each idle frame, _Process counts the time since the last damage and regenerates
 * health. Subclasses steer it by setting ShallRunLeft, ShallRunRight and ShallJump and by calling
 * StepOn, and can scale regeneration by overriding CalcSpecialRegenerationMultiplier. Positive y
 * points down, so jumping and stepping up use negative y.
 */
using Godot;

public class Character : KinematicBody2D
{
    /*
     * Used with the Setter and Getter methods.
     * Naming convention dictates, that these should begin with an
     * underscore _ but the only publicly accessible ones begin
     * with an letter.
    */
    [Export]
    private float MaxHealth = 100;

    private float CurrentHealth;

    [Export]
    protected float RegenerationPerSecond = 0;

    /// <summary>
    /// RPSAddition, RPSRelativeBefore and RPSRelativeAfter only feed the regeneration formula in
    /// _Process, and this class never changes them from 0.
    /// </summary>
    protected float RPSAddition = 0;

    protected float RPSRelativeBefore = 0;

    protected float RPSRelativeAfter = 0;

    /// <summary>
    /// Seconds since the last Damage call on a living character; _Process adds each frame's delta
    /// and Damage resets it.
    /// </summary>
    private float _deltaDamage = 0;

    [Export]
    private bool IsRegenerationOn = false;

    [Export]
    public bool IsAlive = true;

    [Export]
    public bool IsGravityEnabled = true;

    [Export]
    private float Gravity = 3000f;

    [Export]
    private float MaxFallSpeed = 1250;

    /// <summary>
    /// The jump values are used only as ratios: JumpHeight / JumpSpeed is the longest a jump lasts
    /// in seconds (15000 / 50000 = 0.3 s), and MinJumpHeight / JumpSpeed is the shortest.
    /// </summary>
    [Export]
    private float JumpHeight = 15000;

    [Export]
    private float JumpSpeed = 50000;

    [Export]
    private float MinJumpHeight = 0;

    private bool _currentlyJumping = false;

    private float _deltaJumpStart = 0;

    [Export]
    public bool IsJumpingEnabled = true;

    Vector2 Velocity = new Vector2();

    [Export]
    private float MaxRunSpeed = 500;

    private float RunSpeedMultiplier = 1;

    /// <summary>
    /// These four acceleration values are added to Velocity.x once per physics frame, without
    /// scaling by delta.
    /// </summary>
    [Export]
    private float Acceleration = 40;
    [Export]
    private float Deceleration = 35;
    [Export]
    private float AirAcceleration = 30;
    [Export]
    private float AirDeceleration = 10;

    [Export]
    public bool IsRunningEnabled = true;

    protected bool ShallRunRight = false;

    protected bool ShallRunLeft = false;

    protected bool ShallJump = false;

    /// <summary>
    /// StepVal is the distance still queued for a step, with its sign giving the direction;
    /// StepSpeed is the speed used while stepping.
    /// </summary>
    private float StepVal = 0;

    private float StepSpeed = 1000;

    private bool _isStepping = false;

    private float _deltaStepping = 0;

    public float GetRunSpeed()
    {
        return MaxRunSpeed * RunSpeedMultiplier;
    }

    public float GetAcceleration()
    {
        return Acceleration;
    }

    public float GetAirAcceleration()
    {
        return AirAcceleration;
    }

    public float GetDeceleration()
    {
        return Deceleration;
    }

    public float GetAirDeceleration()
    {
        return AirDeceleration;
    }

    public float GetGravity()
    {
        return Gravity;
    }

    public float SetMaxHealth(float value)
    {
        MaxHealth = value;
        return value;
    }

    public float SetCurrentHealth(float value)
    {
        CurrentHealth = value;
        return value;
    }

    public float GetMaxHealth()
    {
        return MaxHealth;
    }

    public float GetCurrentHealth()
    {
        return CurrentHealth;
    }

    public float GetDeltaDamage()
    {
        return _deltaDamage;
    }

    public Vector2 GetVelocity()
    {
        return Velocity;
    }

    public void SetVelocityX(float value)
    {
        Velocity.x = value;
    }

    public void SetVelocityY(float value)
    {
        Velocity.y = value;
    }

    public bool IsStepping()
    {
        return _isStepping;
    }

    public bool IsJumping()
    {
        return _currentlyJumping;
    }

    public void AddVelocity(Vector2 value)
    {
        Velocity += value;
    }

    public float AddMaxHealth(float value)
    {
        MaxHealth += value;
        return MaxHealth;
    }

    public float AddCurrentHealth(float value)
    {
        CurrentHealth += value;
        return CurrentHealth;
    }

    /// <summary>
    /// Adds first, then caps: CurrentHealth 95 with MaxHealth 100, plus 10, gives 105, which is set
    /// back to 100.
    /// </summary>
    public float SecureAddCurrentHealth(float value)
    {
        if (AddCurrentHealth(value) > MaxHealth)
        {
            SetCurrentHealth(MaxHealth);
        }
        return CurrentHealth;
    }

    public float SubMaxHealth(float value)
    {
        MaxHealth -= value;
        return MaxHealth;
    }

    public float SubCurrentHealth(float value)
    {
        CurrentHealth -= value;
        return CurrentHealth;
    }

    /// <summary>
    /// Has no effect once dead; health that drops to zero or below is pinned at 0 and marks the
    /// character dead.
    /// </summary>
    public void Damage(float value)
    {
        if (IsAlive)
        {
            _deltaDamage = 0;
            if (SubCurrentHealth(value) <= 0)
            {
                SetCurrentHealth(0);
                IsAlive = false;
            }
        }
    }

    /// <summary>
    /// Ignored mid-jump; repeated calls add up in StepVal and restart the step timer.
    /// </summary>
    public void StepOn(float value)
    {
        if (!_currentlyJumping)
        {
            StepVal += value;
            _isStepping = true;
            _deltaStepping = 0;
        }
    }

    private void CalcStep(float delta)
    {
        if (_isStepping)
        {
            float sgnStepSpeed = StepVal < 0 ? -StepSpeed : StepSpeed;
            // A step lasts |StepVal| / StepSpeed seconds, so StepOn(-50) gives a speed of -1000
            // for 50 / 1000 = 0.05 s. The test comes before the timer update, so a nonzero step
            // always moves for at least one frame.
            if (_deltaStepping >= StepVal / sgnStepSpeed)
            {
                _isStepping = false;
                Velocity.y = 0;
                StepVal = 0;
            }
            else
            {
                Velocity.y = sgnStepSpeed;
            }
            _deltaStepping += delta;
        }
    }

    private void CalcJump(float delta)
    {
        if (!ShallJump)
        {
            // Releasing jump ends the jump only after the minimum duration; with MinJumpHeight 0,
            // that is the first frame ShallJump is false.
            if (_deltaJumpStart >= MinJumpHeight / JumpSpeed)
            {
                _currentlyJumping = false;
            }
        }

        if (IsOnCeiling())
        {
            _currentlyJumping = false;
            Velocity.y = 0;
        }

        if (_currentlyJumping)
        {
            _deltaJumpStart += delta;
            // Upward speed is JumpSpeed times the frame time, so at 60 frames per second it is
            // 50000 / 60 ≈ 833.
            Velocity.y = -(JumpSpeed * delta);

            if (_deltaJumpStart >= JumpHeight / JumpSpeed || IsOnCeiling())
            {
                _currentlyJumping = false;
            }
        }
        else
        {
            if (IsOnFloor())
            {
                _currentlyJumping = ShallJump;
                if (ShallJump)
                {
                    _deltaJumpStart = 0;
                }
            }
        }
    }

    //For smooth movement behaviour
    private void CalcRun(float delta)
    {
        float accel = IsOnFloor() ? GetAcceleration() : GetAirAcceleration();
        if (ShallRunLeft)
        {
            Velocity.x -= accel;
        }

        if (ShallRunRight)
        {
            Velocity.x += accel;
        }

        // Decelerates when both or neither direction is held, or when the held direction opposes
        // the motion. On the floor, holding left at 200 gives 200 - 40 = 160, then 160 - 35 = 125.
        if (!(ShallRunLeft ^ ShallRunRight) || (ShallRunLeft && Velocity.x > 0) || (ShallRunRight && Velocity.x < 0))
        {
            float decel = IsOnFloor() ? GetDeceleration() : GetAirDeceleration();
            if (Velocity.x > 0)
            {
                Velocity.x -= decel;
                if (Velocity.x < 0)
                {
                    Velocity.x = 0;
                }
            }
            else
            {
                Velocity.x += decel;
                if (Velocity.x > 0)
                {
                    Velocity.x = 0;
                }
            }
        }

        //Clamp Speed
        float maxRunSpeed = GetRunSpeed();

        if (Velocity.x > maxRunSpeed)
        {
            Velocity.x = maxRunSpeed;
        }
        else if (Velocity.x < -maxRunSpeed)
        {
            Velocity.x = -maxRunSpeed;
        }
    }

    private void CalcGravity(float delta)
    {
        if (!_currentlyJumping)
        {
            // At 60 frames per second this adds 50 per frame, so falling from rest reaches
            // MaxFallSpeed 1250 after 25 frames.
            Velocity.y += delta * Gravity;

            if (Velocity.y > MaxFallSpeed)
            {
                Velocity.y = MaxFallSpeed;
            }
        }
    }

    //handle movement
    public override void _PhysicsProcess(float delta)
    {
        base._PhysicsProcess(delta);

        // Order matters: CalcJump sets y first, gravity is skipped while jumping or stepping, and
        // CalcStep runs last so its y wins.
        if (IsJumpingEnabled)
        {
            CalcJump(delta);
        }

        if (IsGravityEnabled && !_isStepping)
        {
            CalcGravity(delta);
        }

        if (IsRunningEnabled)
        {
            CalcRun(delta);
        }

        CalcStep(delta);

        // The (0, -1) up direction lets MoveAndSlide update IsOnFloor, IsOnWall and IsOnCeiling,
        // which the check below and the next frame's CalcJump read. The velocity it returns is not
        // kept.
        MoveAndSlide(Velocity, new Vector2(0, -1));

        //Stop movement along y-axis for normal movement behaviour
        if (IsOnFloor())
        {
            Velocity.y = 0;
        }
    }

    //Handle health regeneration etc.
    public override void _Process(float delta)
    {
        base._Process(delta);

        _deltaDamage += delta;

        //Calculate Regeneration per second based on some multipliers
        if (IsRegenerationOn)
        {
            if (IsAlive)
            {
                if (CurrentHealth < MaxHealth)
                {
                    float multiplier = CalcSpecialRegenerationMultiplier(GetDeltaDamage());

                    //We only want to regenerate when not instantly damaged once more
                    if (multiplier != 0)
                    {
                        // With RegenerationPerSecond 2, RPSAddition 1 and both relative values
                        // 0.5, this is 2 * 0.5 + 3 * 1.5 = 5.5 per second; with all three
                        // modifiers at 0, it is just RegenerationPerSecond.
                        float regenerationBase = (RegenerationPerSecond * RPSRelativeBefore) + ((RegenerationPerSecond + RPSAddition) * (RPSRelativeAfter + 1)); //order of operations

                        float regeneration = regenerationBase * delta * multiplier;

                        SecureAddCurrentHealth(regeneration);
                    }
                }
            }
        }
    }

    //Start with full health
    public override void _Ready()
    {
        CurrentHealth = MaxHealth;
    }

    /// <summary>
    /// Returning 0 skips regeneration for that frame; the default of 1 leaves it unscaled.
    /// </summary>
    protected virtual float CalcSpecialRegenerationMultiplier(float deltaDamage) {
        return 1;
    }
}
