/*
 * Plays classic games in which a scroll unlocks the rabbit skill, then checks how monsters and
 * attacks on them behave. RabbitUnlocked prepares each test: it sets a flat level, keeps the spawn
 * lane on the sheep's lane, reads the scroll and waits for play to resume. MonsterAhead finds a
 * monster in front of the sheep, and the tests use its distance to time a long jump, an attack or
 * a wait.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Scrolls, abilities, monsters and the combat sequence.</summary>
public class MonsterTests : GameTest
{
    static Monster MonsterAhead()
    {
        // Only monsters under a Platform count, and defeated ones and those at or behind the
        // sheep's x are skipped. The result is one such monster, or null when none is ahead.
        return Object.FindObjectsOfType<Monster>().FirstOrDefault(m => m.GetComponentInParent<Platform>() != null && !m.Defeated
            && m.transform.position.x > Logic.player.transform.position.x);
    }

    /// <summary>A scroll in level 1, the rabbit skill from level 2, the sheep on the lane where things spawn.</summary>
    static void RabbitUnlocked()
    {
        FlatLevel();
        // Level 1 is kept to 10 seconds so the skill arrives soon. Later levels are set to 60
        // seconds, leaving room for the checks that follow.
        Logic.startLevelTime = 10f;
        StartClassic();
        StreamLaneOnTop();
        Logic.startLevelTime = 60f;
        // The unlock is announced on the feedback line first; the reading panel with the rabbit's
        // text appears afterwards.
        WaitUntil(() => Screen().Contains("txtGameFeedback: Unlocked RABBIT for next level!"));
        WaitUntil(() => Host.Find("btnDoneReading").activeInHierarchy);
        Assert.Contains("txtTutorialMonsterName: RABBIT", Screen());
        Do("click btnDoneReading");
        WaitUntil(() => Logic.GetGameState == GameLogic.GameState.Play);
        // Appending a newline lets the check match the button with no (disabled) suffix even when
        // it is the last line of the screen.
        Assert.Contains("[btnAbilityRabbit]\n", Screen() + "\n");
    }

    [Fact]
    public void ScrollsUnlockAbilitiesThatChargeTheirButtonAndMonstersAttackOrAreDefeated()
    {
        RabbitUnlocked();
        Logic.startLevelTime = 120f;
        AbilityButton rabbit = Logic.gameUI.abiButtons[0];
        // The feedback image shows the button holds a charge from a collected ability.
        WaitUntil(() => rabbit.imgFeedback.gameObject.activeSelf);

        // The first rabbit is long-jumped into.
        WaitUntil(() => MonsterAhead() != null && MonsterAhead().transform.position.x - Logic.player.transform.position.x < 2.5f);
        // At under 2.5 units, q's long jump reaches the rabbit. The defeat is counted within five
        // seconds, and Punch is the last clip played.
        Do("q");
        WaitUntil(() => Logic.MonstersDefeated[(int)Monster.Id.Rabbit] == 1, 5f);
        Assert.Equal("Punch", Logic.audioMng.soundSource.clip.name);

        // The next one is left alone: it attacks when near and knocks the sheep out.
        WaitUntil(() => MonsterAhead() != null);
        Monster second = MonsterAhead();
        WaitUntil(() => second.GetComponentInChildren<Animator>().GetBool("Attack"));
        WaitUntil(() => Logic.player.PlayerState == Player.State.KnockedOut, 5f);
        // The punch shows its hit effect; its sound gives way to PlayerDead in the same frame.
        Assert.NotNull(Host.Find("hitEffectRabbit(Clone)"));
        // From the three starting lives, the knockout leaves 2.
        WaitUntil(() => Logic.Lives == 2, 10f);

        // The third one is attacked with key 1 while it is still ahead.
        WaitUntil(() => Logic.GetGameState == GameLogic.GameState.Play);
        WaitUntil(() => MonsterAhead() != null && MonsterAhead().transform.position.x - Logic.player.transform.position.x < 5f);
        // Key 1 fires the rabbit ability. The monster stops counting as ahead at once, but the
        // defeat tally reaches 2 only later.
        Do("1");
        Assert.True(MonsterAhead() == null);
        WaitUntil(() => Logic.MonstersDefeated[(int)Monster.Id.Rabbit] == 2, 30f);
        // The attack landed before the monster reached the sheep, so no further life was lost.
        Assert.Equal(2, Logic.Lives);
    }

    [Fact]
    public void AnAttackAimsAtTheMonsterAheadAndNotAtOneJumpedOver()
    {
        // With regularFreq {2, 0}, the monster spawn column always falls between 2 and 2 + 0, so
        // monsters come close together.
        Logic.regularFreq = new int[] { 2, 0 };
        RabbitUnlocked();
        WaitUntil(() => MonsterAhead() != null && MonsterAhead().transform.position.x - Logic.player.transform.position.x < 2.5f);
        Monster jumpedOver = MonsterAhead();
        // Space jumps over the first monster. Once the sheep is walking again, that monster is
        // behind it and still undefeated.
        Do("space");
        WaitUntil(() => Logic.player.PlayerState == Player.State.Walking);
        Assert.True(jumpedOver.transform.position.x < Logic.player.transform.position.x && !jumpedOver.Defeated);

        WaitUntil(() => MonsterAhead() != null && MonsterAhead().transform.position.x - Logic.player.transform.position.x < 5f);
        Monster next = MonsterAhead();
        // Both monsters stand at the same height, so only their x positions can tell the attack
        // which one to hit.
        Assert.Equal(jumpedOver.transform.position.y, next.transform.position.y);
        Do("1");
        // The defeat right after key 1 shows the attack picked the monster ahead, not the one
        // behind on the same lane.
        Assert.True(next.Defeated);
    }

    [Fact]
    public void AChargedAttackStartsTheCombatSequenceThatPaysItsMultiplier()
    {
        RabbitUnlocked();
        WaitUntil(() => Logic.gameUI.abiButtons[0].imgFeedback.gameObject.activeSelf);
        WaitUntil(() => MonsterAhead() != null && MonsterAhead().transform.position.x - Logic.player.transform.position.x < 5f);
        // A click on the charged button with a monster within 5 units starts combat. Combat begins
        // in ZoomIn, uses up the charge and slows time below 0.1.
        Do("click btnAbilityRabbit");
        Assert.Equal(GameUI.CombatState.ZoomIn, Logic.gameUI.GetCombatState());
        Assert.False(Logic.gameUI.abiButtons[0].imgFeedback.gameObject.activeSelf);
        Assert.True(Time.timeScale < 0.1f);

        WaitUntil(() => Logic.gameUI.GetCombatState() == GameUI.CombatState.Sequence, 5f);
        Assert.NotEqual(Logic.startCameraPosition, Logic.cameraObject.transform.position);
        // The active tokens give the order of buttons to click: each SeqID names a button
        // btn<SeqID>, and the first is shown in parentheses.
        string[] tokens = Logic.gameUI.seqTokens.Where(t => t.gameObject.activeSelf).Select(t => t.SeqID.ToString()).ToArray();
        // Two tokens a charge; a completed sequence pays 2^(tokens / 2) times the monster's score.
        int multiplier = 1 << (tokens.Length / 2);
        Assert.True(tokens.Length >= 2);
        Assert.Contains("(" + tokens[0] + ")", Screen());
        int score = Logic.Score;
        foreach (string token in tokens)
            Do("click btn" + token);
        Assert.True(Logic.gameUI.SeqCompleted);

        WaitUntil(() => Logic.gameUI.GetCombatState() == GameUI.CombatState.Wait, 5f);
        // The 100 is the rabbit's score. For example, four tokens give 1 << 2 = 4, so the feedback
        // reads 4x MULTIPLIER / +400 POINTS.
        Assert.Contains(string.Format("txtGameFeedback: {0}x MULTIPLIER / +{1} POINTS", multiplier, 100 * multiplier), Screen());
        WaitUntil(() => Logic.gameUI.GetCombatState() == GameUI.CombatState.Count, 10f);
        // By the Count state the camera is back at its start position, after having moved away for
        // the sequence.
        Assert.Equal(Logic.startCameraPosition, Logic.cameraObject.transform.position);
        WaitUntil(() => Logic.Score >= score + 100 * multiplier, 5f);
        Assert.Equal(1, Logic.MonstersDefeated[(int)Monster.Id.Rabbit]);
    }
}
