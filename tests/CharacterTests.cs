using Xunit;

public class CharacterTests
{
    [Fact]
    public void Damage_kills_at_zero_health_and_healing_stops_at_max()
    {
        Character character = new Character();
        character._Ready();
        Assert.Equal(100, character.GetCurrentHealth());

        character.Damage(5);
        Assert.Equal(100, character.SecureAddCurrentHealth(10));

        character.Damage(100);
        Assert.Equal(0, character.GetCurrentHealth());
        Assert.False(character.IsAlive);

        character.SetCurrentHealth(50);
        character.Damage(10);
        Assert.Equal(50, character.GetCurrentHealth());
    }

    [Fact]
    public void Regeneration_heals_per_second_up_to_max_and_not_once_dead()
    {
        Character character = new Character();
        character.Set("IsRegenerationOn", true);
        character.Set("RegenerationPerSecond", 6f);
        character._Ready();
        character.Damage(30);

        Frames(character, 60);
        Assert.Equal(76, character.GetCurrentHealth(), 3);
        Frames(character, 600);
        Assert.Equal(100, character.GetCurrentHealth());

        character.Damage(200);
        Frames(character, 60);
        Assert.Equal(0, character.GetCurrentHealth());

        Character withoutRegeneration = new Character();
        withoutRegeneration.Set("RegenerationPerSecond", 6f);
        withoutRegeneration._Ready();
        withoutRegeneration.Damage(30);
        Frames(withoutRegeneration, 60);
        Assert.Equal(70, withoutRegeneration.GetCurrentHealth());
    }

    private static void Frames(Character character, int count)
    {
        for (int i = 0; i < count; i++)
        {
            character._Process(1f / 60);
        }
    }
}
