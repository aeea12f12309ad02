/*
 * Holds one team's bots in separate plane, artillery and tank lists, plus a health total whose
 * setter asks the bot controller to refresh the health slider. Bots are filed and removed by their
 * botType. Removing a bot when the team is empty during a started battle ends it for this team:
 * time runs at half speed, the orbit camera turns to that bot and zooms in, the game menu hides,
 * and the team is reported as the loser. GetBot treats the three lists as one sequence, with
 * planes first.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class TeamInfo {

    private float _totalTanksHealth;
    public float totalTanksHealth {
        get {
            return _totalTanksHealth;
        }
        // Every assignment, even of an unchanged value, triggers the recalculation, so
        // GameController.instance must already exist.
        set {
            _totalTanksHealth = value;
            GameController.instance.botController.RecalculateHealthSliderValue();
        }
    }



    public Transform startPlace;

    public List<Bot> botsTanks = new List<Bot>();
    public List<Bot> botsPlanes = new List<Bot>();
    public List<Bot> botsArts = new List<Bot>();

    public int botsCount {
        get {
            return botsArts.Count + botsPlanes.Count + botsTanks.Count;
        }
    }

    public void AddBot(Bot bot) {
        switch (bot.botType) {
            case BotType.Plane:
                botsPlanes.Add(bot);
                break;
            case BotType.Artillery:
                botsArts.Add(bot);
                break;
            case BotType.Tank:
                botsTanks.Add(bot);
                break;
            default:
                break;
        }
    }

    public void RemoveBot(Bot bot) {
        switch (bot.botType) {
            case BotType.Plane:
                botsPlanes.Remove(bot);
                break;
            case BotType.Artillery:
                botsArts.Remove(bot);
                break;
            case BotType.Tank:
                botsTanks.Remove(bot);
                break;
            default:
                break;
        }

        int count = botsTanks.Count + botsArts.Count + botsPlanes.Count;
        // This checks the count rather than whether the bot was actually removed, so removing any
        // bot from an already empty team also triggers the loss.
        if (count <= 0 && GameController.instance.isStartBattle) {

            Time.timeScale = 0.5f;
            if (Camera.main.GetComponent<CameraOrbit>()) {
                Camera.main.GetComponent<CameraOrbit>().target = bot.transform;
                // Tweens the field of view to 20 degrees over delayBeforeFinish, using DOTween.
                Camera.main.DOFieldOfView(20, GameController.instance.delayBeforeFinish);
            }
            GameController.instance.gameMenu.HideGameMenu();
            LoseTeam();
        }
    }

    public Bot GetBot(int id) {
        // For example, with 2 planes, 3 artillery and 4 tanks, id 1 is planes[1], id 3 is arts[1]
        // and id 6 is tanks[1]. An id at or beyond the total throws.
        if (botsPlanes.Count > id && botsPlanes.Count>0) {
            return botsPlanes[id];
        }else
        if (botsPlanes.Count + botsArts.Count > id && botsArts.Count>0) {
            return botsArts[id - botsPlanes.Count];
        } else {
            return botsTanks[id - botsPlanes.Count - botsArts.Count];
        }
    }

    public Bot GetBotRandomBot(BotType type) {
        // Asking for a plane when none are left falls back to a tank; any other empty type returns
        // null.
        if (type == BotType.Plane && botsPlanes.Count <= 0) {
            type = BotType.Tank;
        }
        switch (type) {
            case BotType.Plane:
                if (botsPlanes.Count <= 0) {
                    return null;
                }
                return botsPlanes[Random.Range(0, botsPlanes.Count)];
            case BotType.Artillery:
                if (botsArts.Count <= 0) {
                    return null;
                }
                return botsArts[Random.Range(0, botsArts.Count)];
            case BotType.Tank:
                if (botsTanks.Count <= 0) {
                    return null;
                }
                return botsTanks[Random.Range(0, botsTanks.Count)];
            default:
                return null;
        }
    }

    void LoseTeam() {
        GameController.instance.botController.FindLoser(this);
    }
}
