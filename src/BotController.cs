/*
 * Owns every team's bots for a battle. It spawns them from a points budget or from sandbox
 * placement, gives each bot a random enemy target, removes bots as they die, and decides the
 * winner. Team lists live in teamsInfos, indexed by the team id each Bot carries, and several
 * methods treat team 0 as the player's side and team 1 as its opponent. Bots call back through
 * GameController.instance.botController, so SetRandomTargetToBot and RemoveBot run from inside Bot
 * coroutines and DestroyBot. The battle ends when teams 0 and 1 run out of the unit types
 * CheckTeams looks at, and the side with less total tank health loses.
 */
using UnityEngine;
using UnityEngine.AI;

public class BotController : MonoBehaviour
{
    public TeamInfo[] teamsInfos;
    public int botCount = 5;
    public float planeHieght = 20.0f, planeHieghtRange = 4.0f;
    /// <summary>
    /// Spacing between bots spawned in one team: bot n sits 6n units along the start place's local
    /// x axis.
    /// </summary>
    private Vector3 deltaPosition = new Vector3(6.0f, 0.0f, 0.0f);
    public bool isNeedRandomBots;
    public Transform targetForPlayer;
    private Vector3 planeSpawnPosition;
    private Bot tempBotSetRandomTarget;

    public void SpawnBotsAtStart()
    {
        // Team 0 is filled randomly only when isNeedRandomBots is set, using the player's chosen
        // country and each vehicle's own upgrades; otherwise it is left as it is.
        if(isNeedRandomBots)
        {
            SpawnRandomBots(teamsInfos[0], 
                PlayerData.instance.selectedCountry, 
                true, 
                0);
        }

        // Every other team uses the enemy country and upgrade counts scaled to the selected
        // battle.
        for(int i = 1; i < teamsInfos.Length; i++)
        {
            int npcCountry = PlayerData.instance.enemyCountry;
            SpawnRandomBots(teamsInfos[i], 
                npcCountry, 
                false, 
                i);
        }
    }

    public void SetTargetsAtStart()
    {
        SetRandomTargets();
    }

    /// <summary>
    /// Spawns random vehicles of the given country until the points budget is spent, and the last
    /// vehicle may take it below zero. AI teams get one upgrade count per stat, scaled by how far
    /// the selected battle lies through all battles.
    /// </summary>
    public void SpawnRandomBots(TeamInfo teamInfo, int id, bool isToPlayer, int teamId)
    {
        int points = PlayerData.instance.pointsToBots;

        int rndVehicleIndex;
        
        int[] uprgadesCount = new int[5];
        // Example: battle 3 of 10 with 10 steps gives 0.3 × 10 = 3, minus 2 = 1 upgrade; battle 0
        // gives -2, which lowers that stat. The int cast truncates.
        float step = (float)PlayerData.instance.selectedBattleId / PlayerData.instance.allBattlesCount;
        for (int i = 0; i < uprgadesCount.Length; i++)
        {
            float stepsValue = step * PlayerData.instance.upgradeParams[i].stepsCount;
            uprgadesCount[i] = (int)stepsValue;
            uprgadesCount[i] -= 2;
        }

        Bot tempBot;
        Transform tanksTransform;
        int count = 0;
        while (points > 0)
        {
            rndVehicleIndex = Random.Range(0, PlayerData.instance.countrys[id].possibleVehicles.Length);

            tempBot = SpawnBot(teamInfo, id, isToPlayer, teamId, rndVehicleIndex);

            tanksTransform = tempBot.transform;
            // Local position, relative to the start place the bot is parented to.
            tanksTransform.localPosition = count * deltaPosition;

            if (tempBot.botType == BotType.Plane)
            {
                // Planes are lifted by planeHieght plus a random offset, which gives 16 to 24
                // units with the defaults.
                tanksTransform.localPosition += Vector3.up * planeHieght + Vector3.up * Random.Range(-planeHieghtRange, planeHieghtRange);
            }
            else if(tempBot.botType == BotType.Artillery)
            {
                RaycastHit hit;
                // Artillery is snapped to terrain by a ray cast downward over 100 units from 50
                // units above its spawn point.
                if (Physics.Raycast(tanksTransform.position + Vector3.up * 50.0f, Vector3.down, out hit, 100.0f, 1 << LayerMask.NameToLayer("Terrain")))
                {
                    tanksTransform.position = hit.point;
                }
            }

            tanksTransform.rotation = teamInfo.startPlace.rotation;
            if (isToPlayer)
            {
                tempBot.AddUpgrades(PlayerData.instance.countrys[id].possibleVehicles[rndVehicleIndex].upgrades);                
            }
            else
            {
                tempBot.AddUpgrades(uprgadesCount);
            }
            
            // Points are charged after spawning, so a budget of 1 still yields one vehicle.
            points -= PlayerData.instance.countrys[id].possibleVehicles[rndVehicleIndex].pointsCost;
            count++;
        }
    }

    /// <summary>
    /// Instantiates the vehicle under the team's start place, registers it in the team, and applies
    /// its base stats; callers then set position and add upgrades.
    /// </summary>
    private Bot SpawnBot(TeamInfo teamInfo, int id, bool isToPlayer, int teamId, int vehicleId)
    {
        GameObject vehiclePrefab = Instantiate(PlayerData.instance.countrys[id].possibleVehicles[vehicleId].prefab, teamInfo.startPlace);
        vehiclePrefab.transform.localEulerAngles = Vector3.zero;
        Bot bot = vehiclePrefab.GetComponent<Bot>();
        if (bot.botType == BotType.Tank)
        {
            // Warp moves the NavMeshAgent itself to the start place, since the agent tracks its
            // own position on the navmesh.
            vehiclePrefab.GetComponent<NavMeshAgent>().Warp(teamInfo.startPlace.position);
        }

        teamInfo.AddBot(bot);
        bot.teamId = teamId;
        bot.idInCountry = vehicleId;

        bot.SetStartParams(PlayerData.instance.countrys[id].possibleVehicles[vehicleId].startParams);

        // Sandbox names bots by side (team id), and other modes by country id.
        if (PlayerData.instance.gameType == GameType.Sandbox)
        {
            bot.SetUpName(true, teamId);
        }
        else
        {
            bot.SetUpName(false, id);
        }

        return bot;
    }

    /// <summary>
    /// Sandbox placement: spawns the vehicle selected in the menu for the current sandbox side at
    /// the given point and charges its cost to the menu's points. Nothing happens while no element
    /// is selected, which is an id below 0.
    /// </summary>
    public void SpawnBotInZone(Vector3 position)
    {
        if (GameController.instance.gameMenu.chooseArmyMenu.selectedElementId >= 0)
        {
            GameController.instance.gameMenu.chooseArmyMenu.pointsCount -= PlayerData.instance.countrys[PlayerData.instance.selectedCountry].possibleVehicles[GameController.instance.gameMenu.chooseArmyMenu.selectedElementId].pointsCost;
            if (GameController.instance.gameMenu.chooseArmyMenu.selectedElementId >= 0)
            {
                Bot bot = SpawnBot(teamsInfos[GameController.instance.curSandboxPoint],
                        PlayerData.instance.selectedCountry,
                        true,
                        GameController.instance.curSandboxPoint,
                        GameController.instance.gameMenu.chooseArmyMenu.selectedElementId);

                bot.transform.position = position;

                if(bot.botType == BotType.Plane)
                {
                    // A plane starts above the point and is stepped along its right axis, one unit
                    // at a time, until no Bot-layer collider lies within 2 units.
                    planeSpawnPosition = position + Vector3.up * planeHieght + Vector3.up * Random.Range(-planeHieghtRange, planeHieghtRange);
                    while (Physics.CheckSphere(planeSpawnPosition, 2.0f, 1 << LayerMask.NameToLayer("Bot")))
                    {
                        planeSpawnPosition += bot.transform.right;
                    }
                    bot.transform.position = planeSpawnPosition;
                }
                else
                {
                    RaycastHit hit;
                    // Only artillery is snapped to terrain; tanks, and artillery with no terrain
                    // hit, stay at the given point.
                    if (bot.botType == BotType.Artillery && Physics.Raycast(position + Vector3.up * 50.0f, Vector3.down, out hit, 100.0f, 1 << LayerMask.NameToLayer("Terrain")))
                    {
                        bot.transform.position = hit.point;
                    }
                    else
                    {
                        bot.transform.position = position;
                    }
                }
                   

                bot.AddUpgrades(PlayerData.instance.countrys[PlayerData.instance.selectedCountry].possibleVehicles[GameController.instance.gameMenu.chooseArmyMenu.selectedElementId].upgrades);

                // Counts vehicles per sandbox side and country.
                GameController.instance.countVehicles[GameController.instance.curSandboxPoint, PlayerData.instance.selectedCountry]++;
            }
            GameController.instance.gameMenu.chooseArmyMenu.UpdateInfo();
        }
    }

    /// <summary>
    /// Clears the current sandbox side, refunding each bot's cost to the menu and lowering its
    /// count. Lists are walked from the end because RemoveBot takes each bot out of the list being
    /// walked.
    /// </summary>
    public void RemoveAllBots()
    {
        for(int i = teamsInfos[GameController.instance.curSandboxPoint].botsTanks.Count - 1; i >= 0; i--)
        {
            Bot tempBot = teamsInfos[GameController.instance.curSandboxPoint].botsTanks[i];
            GameController.instance.botController.RemoveBot(tempBot, tempBot.teamId);
            GameController.instance.gameMenu.chooseArmyMenu.pointsCount += PlayerData.instance.countrys[PlayerData.instance.selectedCountry].possibleVehicles[tempBot.idInCountry].pointsCost;
            GameController.instance.gameMenu.chooseArmyMenu.UpdateInfo();
            // The second index comes from the eighth character of the bot's object name, parsed as
            // one digit; a name without a digit there makes int.Parse throw.
            GameController.instance.countVehicles[GameController.instance.curSandboxPoint, int.Parse(tempBot.name[7].ToString())]--;
            Destroy(tempBot.gameObject);
        }

        for (int i = teamsInfos[GameController.instance.curSandboxPoint].botsPlanes.Count - 1; i >= 0; i--)
        {
            Bot tempBot = teamsInfos[GameController.instance.curSandboxPoint].botsPlanes[i];
            GameController.instance.botController.RemoveBot(tempBot, tempBot.teamId);
            GameController.instance.gameMenu.chooseArmyMenu.pointsCount += PlayerData.instance.countrys[PlayerData.instance.selectedCountry].possibleVehicles[tempBot.idInCountry].pointsCost;
            GameController.instance.gameMenu.chooseArmyMenu.UpdateInfo();
            GameController.instance.countVehicles[GameController.instance.curSandboxPoint, int.Parse(tempBot.name[7].ToString())]--;
            Destroy(tempBot.gameObject);
        }

        for (int i = teamsInfos[GameController.instance.curSandboxPoint].botsArts.Count - 1; i >= 0; i--)
        {
            Bot tempBot = teamsInfos[GameController.instance.curSandboxPoint].botsArts[i];
            GameController.instance.botController.RemoveBot(tempBot, tempBot.teamId);
            GameController.instance.gameMenu.chooseArmyMenu.pointsCount += PlayerData.instance.countrys[PlayerData.instance.selectedCountry].possibleVehicles[tempBot.idInCountry].pointsCost;
            GameController.instance.gameMenu.chooseArmyMenu.UpdateInfo();
            GameController.instance.countVehicles[GameController.instance.curSandboxPoint, int.Parse(tempBot.name[7].ToString())]--;
            Destroy(tempBot.gameObject);
        }
    }

    /// <summary>
    /// Gives every bot a target in a randomly picked other team. Needs at least two distinct teams,
    /// or the retry loop never ends.
    /// </summary>
    public void SetRandomTargets()
    {
        int enmyTeamIndex;

        for (int i = 0; i < teamsInfos.Length;  i++)
        {
            for (int j = 0; j < teamsInfos[i].botsCount; j++)
            {
                enmyTeamIndex = Random.Range(0, teamsInfos.Length);
                while (teamsInfos[enmyTeamIndex] == teamsInfos[i])
                {
                    enmyTeamIndex = Random.Range(0, teamsInfos.Length);
                }

                SetRandomTarget(teamsInfos[i].GetBot(j), teamsInfos[enmyTeamIndex]);
            }
        }
    }

    /// <summary>
    /// Tanks and planes prefer enemy tanks, then artillery, then planes. Artillery draws an int
    /// from 0 to 99, and above 30 (69 draws in 100) it prefers planes, then tanks, then artillery;
    /// otherwise it uses the tank order. An empty enemy team, or no bot returned, leaves the bot
    /// with no target.
    /// </summary>
    public void SetRandomTarget(Bot bot, TeamInfo enemyTeam)
    {
        if (enemyTeam.botsCount > 0)
        {
            switch (bot.botType)
            {
                case BotType.Tank:
                    if (enemyTeam.botsTanks.Count > 0)
                        tempBotSetRandomTarget = enemyTeam.GetBotRandomBot(BotType.Tank);
                    else if((enemyTeam.botsArts.Count > 0))
                        tempBotSetRandomTarget = enemyTeam.GetBotRandomBot(BotType.Artillery);
                    else
                        tempBotSetRandomTarget = enemyTeam.GetBotRandomBot(BotType.Plane);
                    break;
                case BotType.Plane:
                    if (enemyTeam.botsTanks.Count > 0)
                        tempBotSetRandomTarget = enemyTeam.GetBotRandomBot(BotType.Tank);
                    else if ((enemyTeam.botsArts.Count > 0))
                        tempBotSetRandomTarget = enemyTeam.GetBotRandomBot(BotType.Artillery);
                    else
                        tempBotSetRandomTarget = enemyTeam.GetBotRandomBot(BotType.Plane);
                    break;
                case BotType.Artillery:
                    float rndFloat = Random.RandomRange(0, 100);
                    if (rndFloat > 30)
                    {
                        if (enemyTeam.botsPlanes.Count > 0)
                            tempBotSetRandomTarget = enemyTeam.GetBotRandomBot(BotType.Plane);
                        else if (enemyTeam.botsTanks.Count > 0)
                            tempBotSetRandomTarget = enemyTeam.GetBotRandomBot(BotType.Tank);
                        else
                            tempBotSetRandomTarget = enemyTeam.GetBotRandomBot(BotType.Artillery);
                    }
                    else
                    {
                        if (enemyTeam.botsTanks.Count > 0)
                            tempBotSetRandomTarget = enemyTeam.GetBotRandomBot(BotType.Tank);
                        else if ((enemyTeam.botsArts.Count > 0))
                            tempBotSetRandomTarget = enemyTeam.GetBotRandomBot(BotType.Artillery);
                        else
                            tempBotSetRandomTarget = enemyTeam.GetBotRandomBot(BotType.Plane);
                    }
                    break;
            }

            // A null result clears the target, and SetTarget then starts no polling.
            if (!tempBotSetRandomTarget)
            {
                bot.SetTarget(null);
            }
            else
            {
                bot.SetTarget(tempBotSetRandomTarget.transform);
            }
        }
        else
        {
            bot.SetTarget(null);
        }
    }

    /// <summary>
    /// Called by a bot when its firing loop ends, to pick a fresh target from any team other than
    /// its own.
    /// </summary>
    public void SetRandomTargetToBot(Bot bot, int teamId)
    {
        int rndIndex;
        rndIndex = Random.Range(0, teamsInfos.Length);
        while (teamsInfos[rndIndex] == teamsInfos[teamId])
        {
            rndIndex = Random.Range(0, teamsInfos.Length);
        }
        SetRandomTarget(bot, teamsInfos[rndIndex]);
    }

    /// <summary>
    /// The end check runs only during a battle and only while this team still has bots left.
    /// </summary>
    public void RemoveBot(Bot bot, int teamId)
    {
        teamsInfos[teamId].RemoveBot(bot);
        if (teamsInfos[teamId].botsCount > 0 && GameController.instance.isStartBattle)
        {
            CheckTeams();
        }
    }

    /// <summary>
    /// Looks at teams 0 and 1 only. Once neither has tanks, the battle ends if neither has
    /// artillery or neither has planes. Example: both sides down to planes alone ends it, but one
    /// artillery against one plane does not.
    /// </summary>
    private void CheckTeams()
    {
        int firstTanksCount = teamsInfos[0].botsTanks.Count;
        int secondTanksCounter = teamsInfos[1].botsTanks.Count;

        int firstArtsCounter = teamsInfos[0].botsArts.Count;
        int secondArtsCounter = teamsInfos[1].botsArts.Count;

        int firstPlanesCounter = teamsInfos[0].botsPlanes.Count;
        int secondPlanesCounter = teamsInfos[1].botsPlanes.Count;

        if(firstTanksCount == 0 && secondTanksCounter == 0)
        {
            if(firstArtsCounter == 0 && secondArtsCounter == 0)
            {
                TimerBattelStop();
            }
            if (firstPlanesCounter == 0 && secondPlanesCounter == 0)
            {
                TimerBattelStop();
            }
        }
    }

    /// <summary>
    /// Sends the tank-health totals of teams 0 and 1 to the menu slider.
    /// </summary>
    public void RecalculateHealthSliderValue()
    {
        GameController.instance.gameMenu.SetHealthSliderValue(
            teamsInfos[0].totalTanksHealth, 
            teamsInfos[1].totalTanksHealth);
    }

    /// <summary>
    /// Stops the battle and settles the result for the losing team. In the default mode, team 0
    /// losing means the player loses, and any other loser means a win. Sandbox always grants win
    /// experience and names the other side as winner.
    /// </summary>
    public void FindLoser(TeamInfo team)
    {
        GameController.instance.isStartBattle = false;
        switch (PlayerData.instance.gameType)
        {
            case GameType.Deafult:
                if (team == teamsInfos[0])
                {
                    PlayerData.instance.AddExp(PlayerData.instance.loseAtMissionExp);
                    GameController.instance.Lose();
                }
                else
                {
                    PlayerData.instance.AddExp(PlayerData.instance.winAtMissionExp);
                    GameController.instance.Win();
                }
                GameController.instance.gameMenu.SetWinSideText(string.Empty, false);
                break;
            case GameType.Sandbox:
                PlayerData.instance.AddExp(PlayerData.instance.winAtSandBoxExp);
                // Side labels are one-based, so team 0 losing means side 2 wins.
                string text = team == teamsInfos[0] ? "SIDE 2" : "SIDE 1";
                GameController.instance.gameMenu.SetWinSideText(text + " WIN!", true);
                GameController.instance.Win();
                break;
        }
    }

    /// <summary>
    /// The team with less total tank health loses, and on a tie team 1 loses.
    /// </summary>
    public void TimerBattelStop()
    {        
        if (teamsInfos[0].totalTanksHealth < teamsInfos[1].totalTanksHealth)
        {
            FindLoser(teamsInfos[0]);
        }
        else
        {
            FindLoser(teamsInfos[1]);
        }
    }

    /// <summary>
    /// In sandbox every team's artillery and tanks show their green zones; otherwise only team 0's
    /// do. Planes never do.
    /// </summary>
    public void StartBattlePause()
    {
        if(PlayerData.instance.gameType == GameType.Sandbox)
        {
            foreach (TeamInfo teamInfo in teamsInfos)
            {
                foreach (Bot artBot in teamInfo.botsArts)
                {
                    artBot.pauseController.ActivateGreenZone(true);
                }

                foreach (Bot tank in teamInfo.botsTanks)
                {
                    tank.pauseController.ActivateGreenZone(true);
                }
            }
        }        
        else
        {
            foreach (Bot artBot in teamsInfos[0].botsArts)
            {
                artBot.pauseController.ActivateGreenZone(true);
            }

            foreach (Bot tank in teamsInfos[0].botsTanks)
            {
                tank.pauseController.ActivateGreenZone(true);
            }
        }
    }

    /// <summary>
    /// Turns green zones off for all teams and calls StopPause on each tank and artillery bot.
    /// </summary>
    public void EndBattlePause()
    {
        foreach (TeamInfo teamInfo in teamsInfos)
        {
            foreach (Bot artBot in teamInfo.botsArts)
            {
                artBot.pauseController.ActivateGreenZone(false);
                artBot.StopPause();
            }

            foreach (Bot tank in teamInfo.botsTanks)
            {
                tank.pauseController.ActivateGreenZone(false);
                tank.StopPause();
            }
        }
    }
}
