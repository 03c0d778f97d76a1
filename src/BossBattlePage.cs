/*
 * Holds two stage view references and has an empty Refresh.
 */
using UnityEngine;

public class BossBattlePage : MonoBehaviour
{
    public MainBattleStageUI MBStageUi;
    public MainBattleStageUI MBChapterUi;

    public void Refresh()
    {

    }
}
