/*
 * Runs the game from scripted text lines and checks scene objects and console output after each
 * step. The constructor sends console output into a buffer, resets the Rewired players and starts
 * the program, so each test begins at the main menu. Type joins its arguments into one script for
 * Program.Run, Play enters the level, and Printed empties the buffer so later checks see only new
 * output. Parallel runs are turned off: the console writer is process-wide and input state is
 * static, so concurrent tests would mix both.
 */
using System;
using System.IO;
using System.Linq;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scenes on the Unity stand-in, from the main menu, with typed lines for the pads.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects everything the game writes to the console; Printed reads it and then clears it.
    /// </summary>
    readonly StringWriter printed = new StringWriter();

    /// <summary>
    /// xUnit makes a new instance for every test. Output is redirected before Program.Start so that
    /// messages written while the menu starts are captured too.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(printed);
        // Reset comes before Start so that pad settings from an earlier test, such as the keyboard
        // flag set below, do not leak into this one.
        ReInput.players.Reset();
        Program.Start();
    }

    static T Find<T>() => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>
    /// Each argument becomes one script line: Type("0 move 1 0", "wait 0.5") runs "0 move 1 0\nwait
    /// 0.5".
    /// </summary>
    static void Type(params string[] lines) => Program.Run(new StringReader(string.Join("\n", lines)));

    /// <summary>
    /// Pad 0 presses Interaction while Play is highlighted, and the short wait lets the "Level"
    /// scene become active.
    /// </summary>
    static void Play() => Type("0 Interaction", "wait 0.02");

    string[] Printed()
    {
        // Dropping empty entries and trimming removes blank lines and stray "\r", so lines compare
        // exactly with the expected text.
        string[] lines = printed.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        // After clearing, each call returns only what was printed since the last call; tests call
        // it and discard the result to skip older output.
        printed.GetStringBuilder().Clear();
        return lines;
    }

    [Fact]
    public void PlayerOneMovesFacesAndTurnsItsLightWithTheLeftStick()
    {
        Play();
        PlayerOne one = Find<PlayerOne>();
        Rigidbody2D body = one.GetComponent<Rigidbody2D>();
        Animator animator = one.GetComponent<Animator>();
        Transform light = one.playerLight.transform;
        Type("0 move 1 0", "wait 0.5");
        Assert.Equal(0.8, body.velocity.x, 2);
        Assert.Equal(0.0, body.velocity.y, 1);
        Assert.True(one.transform.position.x > -1.7f);
        Assert.Equal(CharController.FaceDirection.East, one.faceDirection);
        Assert.Equal(1.0, light.up.x, 3);
        Assert.True(animator.GetBool("Movement"));
        Assert.Equal((1f, 0f), (animator.GetFloat("DirX"), animator.GetFloat("DirY")));

        // A stick of length 0.5 gives speed 0.4 and a full stick gives 0.8, so speed scales with
        // stick length. The diagonal (1,1) has length about 1.41 yet still gives 0.8, so speed is
        // capped.
        Type("0 move 0.3 0.4", "wait 0.1");
        Assert.Equal(0.4, body.velocity.magnitude, 2);
        Type("0 move 1 1", "wait 0.1");
        Assert.Equal(0.8, body.velocity.magnitude, 2);
        // On an exact diagonal the character faces North.
        Assert.Equal(CharController.FaceDirection.North, one.faceDirection);
        Assert.Equal(1.0, light.up.y, 3);
        Type("0 move -1 0", "wait 0.1");
        Assert.Equal(CharController.FaceDirection.West, one.faceDirection);
        Assert.True(one.spr.flipX);
        Assert.Equal(-1.0, light.up.x, 3);
        Type("0 move 0 -1", "wait 0.1");
        Assert.Equal(CharController.FaceDirection.South, one.faceDirection);
        // Facing South, the light points down and is moved to local y 0.14.
        Assert.Equal((-1.0, 0.14), (Math.Round(light.up.y, 3), Math.Round(light.localPosition.y, 3)));

        // Releasing the stick stops the body, but the facing and DirY keep their last values.
        Type("0 move 0 0", "wait 0.1");
        Assert.Equal(Vector2.zero, body.velocity);
        Assert.Equal(CharController.FaceDirection.South, one.faceDirection);
        Assert.False(animator.GetBool("Movement"));
        Assert.Equal(-1f, animator.GetFloat("DirY"));
    }

    [Fact]
    public void TheCandleBurnsDownThenKillsAndTheLevelLoadsAgain()
    {
        Play();
        PlayerOne one = Find<PlayerOne>();
        // After 10 s the outer radius has dropped from 1 to 0.8, and the light's collider radius
        // follows it.
        Type("wait 10");
        Assert.Equal(0.8, one.playerLight.pointLightOuterRadius, 3);
        Assert.Equal(0.3, one.playerLight.pointLightInnerRadius, 3);
        Assert.Equal(0.8, one.playerLight.GetComponent<CircleCollider2D>().radius, 3);

        // By 51 s both candles are out and the death sound plays twice. The same PlayerOne is
        // still present, and 2 s later a reloaded level holds a new one with a nearly full light.
        Type("wait 41");
        Assert.Equal(2, Printed().Count(line => line == "[sound] death"));
        Assert.Same(one, Find<PlayerOne>());
        Type("wait 2");
        Assert.NotSame(one, Find<PlayerOne>());
        Assert.True(Find<PlayerOne>().GetOuterRadius > 0.9f);
    }

    [Fact]
    public void APlayerInTheOtherPlayersLightIsSafeUntilItLeaves()
    {
        Play();
        PlayerOne one = Find<PlayerOne>();
        PlayerTwo two = Find<PlayerTwo>();
        // Placing PlayerTwo on PlayerOne puts each inside the other's light.
        two.transform.localPosition = one.transform.position;
        Type("wait 51");
        // PlayerOne's light has burnt out, but both safety flags are set and no death sound plays.
        Assert.True(one.GetOuterRadius <= 0f && one.safetyFlag && two.safetyFlag);
        Assert.DoesNotContain("[sound] death", Printed());

        // A 3-unit gap takes PlayerTwo out of the light, and one step later the death comes.
        two.transform.localPosition = one.transform.position + new Vector3(3f, 0f);
        Type("wait 0.1");
        Assert.False(two.safetyFlag);
        Assert.Contains("[sound] death", Printed());
    }

    [Fact]
    public void RefillPutsTheCandleBackToItsStart()
    {
        Play();
        PlayerTwo two = Find<PlayerTwo>();
        // Pad 1 drives PlayerTwo. A refill after 5 s restores outer 1, inner 0.5 and collider 1.
        Type("wait 5", "1 refill");
        Assert.Equal((1f, 0.5f, 1f), (two.GetOuterRadius, two.GetInnerRadius, two.playerLight.GetComponent<CircleCollider2D>().radius));
    }

    [Fact]
    public void CharactersDrawInFrontOfAnObstacleAboveThemAndBehindOneBelow()
    {
        Play();
        foreach (MonoBehaviour character in new MonoBehaviour[] { Find<PlayerOne>(), Find<CharControllerPlayerTwo>() })
        {
            SpriteRenderer sprite = character.GetComponent<SpriteRenderer>();
            // Each tuple is a height, then the layer and order expected there. At 1.6 the
            // character sorts in front of Rocks, at 2.4 behind them, and at 0 it falls back to
            // MidGround.
            foreach ((float y, string layer, int order) in new[] { (1.6f, "Rocks", 1), (2.4f, "Rocks", -1), (0f, "MidGround", 0) })
            {
                character.transform.localPosition = new Vector3(0f, y);
                Host.Run(0.02f);
                Assert.Equal((layer, order), (sprite.sortingLayerName, sprite.sortingOrder));
            }
        }
    }

    [Fact]
    public void PlayerOneButtonsPrintAndOpenMenuLoadsTheMainMenu()
    {
        Play();
        Printed();
        Type("0 LightAttack", "0 HeavyAttack", "0 Dodge", "0 CycleRight", "0 CycleLeft");
        Assert.Equal(new[] { "L-ATTACK", "Tool button", "DODGE BUTTON", "Bumper Right", "Bumper Left" }, Printed());
        // OpenMenu returns to MainMenu. The repeat below checks that the buttons still print after
        // the level loads a second time.
        Type("0 OpenMenu", "wait 0.02");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        Play();
        Printed();
        Type("0 LightAttack", "0 HeavyAttack", "0 Dodge", "0 CycleRight", "0 CycleLeft");
        Assert.Equal(new[] { "L-ATTACK", "Tool button", "DODGE BUTTON", "Bumper Right", "Bumper Left" }, Printed());
    }

    [Fact]
    public void PlayerTwoAnswersRewiredPlayerOneAndNotZero()
    {
        Play();
        // PlayerTwo ignores pad 0 and follows only pad 1, giving velocity (0, 0.8).
        Type("0 move 1 0", "1 move 0 1", "wait 0.1");
        Vector2 velocity = Find<PlayerTwo>().GetComponent<Rigidbody2D>().velocity;
        Assert.Equal((0.0, 0.8), (Math.Round(velocity.x, 1), Math.Round(velocity.y, 2)));
        Type("1 OpenMenu", "wait 0.02");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CharControllerPlayerTwoMovesAndAnswersItsOwnPlayerId()
    {
        Play();
        CharControllerPlayerTwo three = Find<CharControllerPlayerTwo>();
        Type("2 move -1 0", "wait 0.1");
        Assert.Equal(-0.8, three.rb.velocity.x, 2);
        Assert.Equal(CharControllerPlayerTwo.FaceDirection.West, three.faceDirection);
        Assert.True(three.spr.flipX);
        // With the camera turned 90° about z, stick up gives velocity (-0.8, 0), so movement turns
        // with the camera.
        Find<Camera>().transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        Type("2 move 0 1", "wait 0.1");
        Assert.Equal((-0.8, 0.0), (Math.Round(three.rb.velocity.x, 3), Math.Round(three.rb.velocity.y, 3)));
        Printed();
        Type("2 Interaction", "2 LightAttack", "2 HeavyAttack", "2 Dodge", "2 CycleRight", "2 CycleLeft");
        Assert.Equal(new[] { "Interact", "L-ATTACK", "Tool button", "DODGE BUTTON", "Bumper Right", "Bumper Left" }, Printed());
    }

    static void AssertHighlighted(MenuInput menu, int index)
    {
        Assert.Equal(new[] { "Play", "Quit" }, menu.buttonList.Select(b => b.GetComponentInChildren<TextMeshProUGUI>().text));
        for (int i = 0; i < menu.buttonList.Count; i++)
        {
            TextMeshProUGUI label = menu.buttonList[i].GetComponentInChildren<TextMeshProUGUI>();
            // Only the highlighted button is interactable, red and underlined; the others are not
            // interactable and are white.
            Assert.Equal(i == index, menu.buttonList[i].interactable);
            Assert.Equal(i == index ? Color.red : Color.white, label.color);
            Assert.Equal(i == index, label.fontStyle.HasFlag(FontStyles.Underline));
        }
    }

    [Fact]
    public void TheMenuHighlightsOneButtonAndTheStickStepsItWithWrapAround()
    {
        MenuInput menu = Find<MenuInput>();
        AssertHighlighted(menu, 0);
        // Holding down for 0.3 s steps once to Quit, and a further 0.3 s wraps back to Play.
        // Holding up for 0.5 s from Play ends on Quit.
        Type("0 move 0 -1", "wait 0.3");
        AssertHighlighted(menu, 1);
        Type("wait 0.3");
        AssertHighlighted(menu, 0);
        Type("0 move 0 1", "wait 0.5");
        AssertHighlighted(menu, 1);

        // When pad 0 has a keyboard, a restarted menu leaves every button interactable.
        ReInput.players.GetPlayer(0).controllers.hasKeyboard = true;
        Program.Start();
        Assert.All(Find<MenuInput>().buttonList, b => Assert.True(b.interactable));
    }

    [Fact]
    public void InteractionPressesTheHighlightedButton()
    {
        Play();
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        // Starting again returns to the menu. Moving down highlights Quit, and Interaction presses
        // it, printing one line that starts with "==".
        Program.Start();
        Printed();
        Type("0 move 0 -1", "wait 0.1", "0 Interaction", "wait 1");
        Assert.Single(Printed(), line => line.StartsWith("=="));
    }

    [Fact]
    public void LeavingTheMenuTakesItsInteractionHandlerOff()
    {
        Play();
        PlayerOne one = Find<PlayerOne>();
        // Interaction inside the level no longer reaches the menu, so no reload happens and
        // PlayerOne stays the same object.
        Play();
        Assert.Same(one, Find<PlayerOne>());
    }

    [Fact]
    public void TheExampleAnswersLinesItCannotReadAndGoesOn()
    {
        // Three of these lines cannot be read and each gets a "can't read" answer. The wait still
        // runs afterwards, printing the menu state.
        Type("jump", "0 move left", "0 refill", "wait 0.02");
        string[] lines = Printed();
        Assert.Equal(3, lines.Count(line => line.StartsWith("can't read")));
        Assert.Contains("[Play] interactable True, red, underlined", lines);
        Assert.Contains("[Quit] interactable False, white", lines);
    }
}
