/*
 * Counts sandbox battle starts between the two configured countries when the reported battle count
 * is at least battleCount. It completes after requireActionCount such starts. Listen hooks
 * GameController's OnSanboxBattleStart only while the achievement is incomplete.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "SandboxBattleCountCbyCAchievement", menuName = "Data/Achievements/Sandbox Battle Count CbyC Achievement", order = 0)]
public class SandboxBattleCountCbyCAchievement : Achievement
{
    public int country0=0;
    public int country1=0;
    public int battleCount;

    private void AddValue(int c1,int c2,int bc)
    {
        if (!info.Completed)
        {
            // The pair matches in either order. With country0=2 and country1=5, both (2,5) and
            // (5,2) count, while (2,2) does not.
            if ((c1 == country0 && c2 == country1)||(c2==country0 && c1==country1))
            {
                // bc must reach battleCount; for example, battleCount 3 ignores starts reporting
                // bc 1 or 2.
                if (bc >= battleCount)
                {
                    info.Value++;
                    if (info.Value >= requireActionCount)
                    {
                        info.Completed = true;
                        info.GiveRewardToPlayer = true;
                        AchievementCompleted(this);
                    }
                }
            }
        }
    }

    public override void Listen()
    {
        if (GameController.instance != null)
        {
            if (!info.Completed)
                GameController.instance.OnSanboxBattleStart += AddValue;
        }
    }

    public override void Unlisten()
    {
        if (GameController.instance != null)
        {
            GameController.instance.OnSanboxBattleStart -= AddValue;
        }
    }
}
