/*
 * Lists the kinds of reward, numbered consecutively from 1 to 14 with no gaps, so the default zero
 * value matches no member.
 */
namespace Galnoro.Mobile.Core.Models
{
    public enum RewardType
    {
        Equals = 1,
        Winner = 2,
        TeamGoals = 3,
        Champion = 4,
        SecondPlace = 5,
        SecondStage = 6,
        ThirdPlace = 7,
        GoalScorer = 8,
        GoalAssistant = 9,
        BestPlayer = 10,
        BestGoalKeeper = 11,
        GoalDifference = 12,
        LessGoalsConceded = 13,
        Trivia = 14
    }
}
