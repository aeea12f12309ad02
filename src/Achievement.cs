/*
 * Defines the base asset for an achievement: a required action count, a localization key, a
 * sprite, a money reward, and a serializable progress record. Subclasses override Listen and
 * Unlisten to hook game events. Their handlers increment info.Value and, once it reaches
 * requireActionCount, set Completed and GiveRewardToPlayer and then call AchievementCompleted.
 * That raises the Completed event with the achievement as its argument.
 */
using System;
using UnityEngine;

public class Achievement : ScriptableObject
{
    [SerializeField, Tooltip("Сколько раз нужно выполнить действие")]
    protected int requireActionCount;

    public string localizationKeyName;
    public Sprite sprite;
    [SerializeField]
    public int rewardMoney;

    public int RequireActionCount { get { return requireActionCount; } }

    /// <summary>
    /// Per-player progress for this achievement. AchievementsData resets only Completed and Value
    /// here, never GiveRewardToPlayer.
    /// </summary>
    public AchievementSaveData info;

    public event Action<Achievement> Completed;

    [Serializable]
    public class AchievementSaveData
    {
        [SerializeField]
        private bool completed;
        [SerializeField]
        private int value;
        /// <summary>
        /// Set to true at completion and back to false when the reward is claimed from the
        /// achievements list, so it marks a reward that is earned but unpaid.
        /// </summary>
        [SerializeField]
        private bool giveRewardToPlayer;

        public AchievementSaveData()
        {
            
        }

        public AchievementSaveData(bool completed, int value, bool giveRewardToPlayer)
        {
            this.completed = completed;
            this.value = value;
            this.giveRewardToPlayer = giveRewardToPlayer;
        }

        public bool Completed
        {
            get { return completed; }
            set { completed = value; }
        }

        public int Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public bool GiveRewardToPlayer
        {
            get { return giveRewardToPlayer; }
            set { giveRewardToPlayer = value; }
        }
    }

    protected void AchievementCompleted(Achievement achievement)
    {
        if (Completed != null)
            Completed(achievement);
    }

    /// <summary>
    /// Raises Completed with this instance, the same notification that completion sends. It changes
    /// no progress or money itself.
    /// </summary>
    public virtual void ApplyRewardForAchievement()
    {
        if (Completed != null)
            Completed(this);
    }

    /// <summary>
    /// Base versions do nothing; subclasses subscribe and unsubscribe their counting handlers here.
    /// </summary>
    public virtual void Listen() { }
    public virtual void Unlisten() { }
}
