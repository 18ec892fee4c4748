/*
 * Tracks the enemies of one cover line and reports when none is left alive. ActivateLine activates
 * living enemies, or all of them when raiseDead is set. It subscribes CheckLine to each one's
 * death event and raises SetLineAsActive. Each death reruns CheckLine, which unsubscribes dead
 * enemies. Once no enemy is alive, CheckLine sets isFreeLine and raises LineIsFree. RecoverAll
 * resets health and resurrects enemies that aren't dead.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class NewCoverLine
{
    public CoverPoint[] LinePoints;
    public HallwayEnemy[] EnemiesInLine;

    public event UnityAction LineIsFree;
    public event UnityAction SetLineAsActive;
    public bool isFreeLine = false;
    /// <summary>
    /// Запуск морфов
    /// </summary>
    public void ActivateLine(bool raiseDead = false)
    {
        for (int i = 0; i < EnemiesInLine.Length; i++)
        {
            // Null or destroyed entries are skipped through Unity's implicit bool conversion.
            if (EnemiesInLine[i])
            {
                if (raiseDead || !EnemiesInLine[i].IsDead())
                {
                    EnemiesInLine[i].SetActive();
                    EnemiesInLine[i].selfHealther.OnDeath += CheckLine;
                }
            }
        }
        if (SetLineAsActive != null)
        {
            SetLineAsActive();
        }
    }

    /// <summary>
    /// Рестарт
    /// </summary>
    public void RecoverAll()
    {
        for (int i = 0; i < EnemiesInLine.Length; i++)
        {
            if (EnemiesInLine[i] && !EnemiesInLine[i].IsDead())
            {
                EnemiesInLine[i].selfHealther.Set_Health_Armor(-1, -1);
                EnemiesInLine[i].Ressurrection();
            }
        }
    }

    /// <summary>
    /// Проверка линии
    /// </summary>
    public void CheckLine(GameObject sender)
    {
        bool result = true;
        for (int i = 0; i < EnemiesInLine.Length; i++)
        {
            if (EnemiesInLine[i])
            {
                if (EnemiesInLine[i].selfHealther.isLived)
                {
                    result = false;
                }
                else
                    EnemiesInLine[i].selfHealther.OnDeath -= CheckLine;
            }
        }
        // LineIsFree is raised on every CheckLine call that finds no living enemy, not only the
        // first.
        if (result)
        {
            isFreeLine = true;
            if (LineIsFree != null)
            {
                LineIsFree();
            }
        }
    }
}
