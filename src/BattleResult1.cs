/// <summary>
/// The result page that BattleResult2 opens after a run of any quest but two: the battle result
/// page itself.
/// </summary>
public class BattleResult1 : BattleResult
{
}
