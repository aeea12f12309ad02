/*
 * Runs one combat vehicle. It holds armour and combat stats and takes a target handed to it by the
 * bot controller. It polls once a second until that target is in range, then fires on a reload
 * timer until the target dies or is lost, and asks the controller for a new one. Incoming damage
 * arrives through AddArmor, which cuts it by defence and, at zero armour, turns the bot into a
 * physics wreck on another layer and removes it from its team. Player orders set flags that the
 * targeting loop reads on each poll, and tanks and planes keep a slot in a shared engine-audio
 * distance list.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;

public class Bot : MonoBehaviour
{
    public BotType botType;
    public PauseController pauseController;
    public int teamId;
    public int idInCountry;
    /// <summary>
    /// Hides the inherited Component.transform with a reference cached in Awake; members here read
    /// this field.
    /// </summary>
    [HideInInspector] public Transform transform;
    public Weapon weapon;
    public GameObject destroyExplosion;
    /// <summary>
    /// Current armour: it starts at maxArmor, AddArmor clamps it to that maximum, and at zero or
    /// below the bot is destroyed.
    /// </summary>
    public float curArmor;
    public float maxArmor = 100.0f, defence = 0.06f, damage = 35.0f, reload = 2.1f, detectRadius = 40.0f;
    private NavMeshAgent agent;
    private ChangeMaterial changeMaterial;
    private ChangeLayer changeLayer;
    public int idInAudio = -1;
    public bool isPlane;
    private Transform cameraMainTransform;
    private InBotSelfControler inBotSelfControler;
    private Rigidbody rb;
    public NameRotate nameRotate;
    public GameObject traks;
    private Material traksMat;
    public Transform target;
    private Bot targetBot;
    private Transform tempExplosionTransform;
    private GameObject tempExplosionGO;
    public bool controlByPlayer;
    public bool haveOrderStay;
    public bool haveOrderMove;
    private Vector3 targetToMove;
    /// <summary>
    /// One wait object, reused for every poll of the targeting loop.
    /// </summary>
    private WaitForSeconds delaySetTarget = new WaitForSeconds(1.0f);
    public GreenZoneHolder greenZoneHolder;

    private void Awake()
    {
        curArmor = maxArmor;
        transform = GetComponent<Transform>();
        agent = GetComponent<NavMeshAgent>(); 
        weapon = GetComponent<Weapon>();
        changeMaterial = GetComponent<ChangeMaterial>();
        changeLayer = GetComponent<ChangeLayer>();
        pauseController = GetComponent<PauseController>();
        inBotSelfControler = GetComponent<InBotSelfControler>();
        cameraMainTransform = Camera.main.transform;
        rb = GetComponent<Rigidbody>();
        // traks is optional; without it traksMat stays null, and Update never scrolls it because
        // it checks traks first.
        if(traks)
        {
            traksMat = traks.GetComponent<MeshRenderer>().material;
        }
    }

    /// <summary>
    /// Runs after the spawner has called SetStartParams and AddUpgrades in the same frame as
    /// Instantiate, so the weapon gets the final damage and range values.
    /// </summary>
    void Start()
    {
        AddAudioEngine();
        weapon.SetBulletDamage(damage);
        weapon.SetBulletTeamId(teamId);
        weapon.SetBulletRange(detectRadius, botType);
    }

    private void Update()
    {
        SetAudioDistance();
        if(!GameController.instance.isStartBattle)
        {
            // Before the battle starts, velocity is cut to a tenth every frame, so any drift dies
            // out within a few frames.
            rb.velocity = rb.velocity * 0.1f;
        }
        else if(agent.velocity.magnitude > 0.1f && traks)
        {
            MoveTexture();
        }
    }

    private void MoveTexture()
    {
        // Starts a new one-second tween each frame that aims the track texture's y offset a little
        // past its current value (deltaTime plus 0.1), which keeps the texture scrolling while the
        // agent moves.
        traksMat.DOOffset(new Vector2(traksMat.mainTextureOffset.x, traksMat.mainTextureOffset.y + Time.deltaTime + 0.1f), 1.0f);
    }

    /// <summary>
    /// A null target only clears the field; a non-null one also caches its Bot, whose armour
    /// FireCoroutine checks, and starts the polling loop.
    /// </summary>
    public void SetTarget(Transform target)
    {
        this.target = target;
        if (target)
        {
            targetBot = target.GetComponent<Bot>();
            StartCoroutine(SetTargetCoroutine());
        }
    }

    /// <summary>
    /// Polls once a second. Tanks steer on each poll: with no order they chase the target, a stay
    /// order stops the agent, and a move order drives to targetToMove until within 4 units, after
    /// which the order is dropped. A tank out of detectRadius keeps polling, while planes and
    /// artillery fall through and fire at any distance. In range, a tank with no order sets its
    /// destination just ahead of itself, which halts it. Firing then starts and this loop ends.
    /// </summary>
    private IEnumerator SetTargetCoroutine()
    {
        while (target && enabled)
        {
            // A bot already hit down to zero armour stops polling.
            if (curArmor <= 0)
            {
                break;
            }

            yield return delaySetTarget;
            // The target may have been cleared during the wait, when this bot was destroyed.
            if (!target)
            {
                break;
            }

            if (botType == BotType.Tank)
            {
                if (!haveOrderStay && !haveOrderMove)
                {
                    agent.SetDestination(target.position);
                }

                if(haveOrderStay)
                {
                    agent.Stop();
                }
                else
                {
                    agent.Resume();
                }

                if(haveOrderMove)
                {
                    if(Vector3.Distance(transform.position, targetToMove) > 4.0f)
                    {
                        agent.SetDestination(targetToMove);
                    }
                    else
                    {
                        haveOrderMove = false;
                    }
                }

            }

            // Example: with detectRadius 40 and the target 55 units away, a tank skips firing on
            // this poll, but artillery does not.
            if (!target || (transform.position - target.position).magnitude > detectRadius)
            {
                if (botType != BotType.Plane 
                    && botType != BotType.Artillery)
                {
                    continue;
                }
            }

            if (botType == BotType.Tank)
            {
                if (!haveOrderStay && !haveOrderMove)
                {
                    agent.SetDestination(transform.position + transform.forward * 0.1f);
                }

                if (haveOrderStay)
                {
                    agent.Stop();
                }

                if (haveOrderMove)
                {
                    if (Vector3.Distance(transform.position, targetToMove) > 4.0f)
                    {
                        agent.SetDestination(targetToMove);
                    }
                    else
                    {
                        haveOrderMove = false;
                    }
                }
                    
            }

            // FireCoroutine takes over from here, and this loop ends once firing has begun.
            StartFire();
            break;
        }
    }

    private void StartFire()
    {
        StartCoroutine(FireCoroutine());
    }

    /// <summary>
    /// Each round turns the turret over the reload time, waits that long, plays the shot sound
    /// scaled by camera distance, and fires. With reload 2.1, shots come every 2.1 seconds. The
    /// loop stops when the target is cleared, this component is disabled, or the target's armour is
    /// at or below zero after a shot. The controller then assigns a new random target, and
    /// SetTarget starts the polling loop again.
    /// </summary>
    private IEnumerator FireCoroutine()
    {
        // The wait is built from reload once, when firing begins, so later changes to reload do
        // not alter this loop's rate.
        WaitForSeconds delayFire = new WaitForSeconds(reload);

        while (target && enabled)
        {
            weapon.RotateTurretToTarget(target, reload);
            yield return delayFire;

            AudioManager.instance.PlayShotSound((cameraMainTransform.position - transform.position).magnitude);
            weapon.Fire(target);
            if (targetBot.curArmor <= 0)
            {
                break;
            }
        }

        if(botType == BotType.Plane)
        {
            // Clears the Plane component's isGetTarget flag before a new target is chosen.
            GetComponent<Plane>().isGetTarget = false;
        }

        GameController.instance.botController.SetRandomTargetToBot(this, teamId);
    }

    /// <summary>
    /// Positive values heal and negative values damage.
    /// </summary>
    public void AddArmor(float value)
    {
        // A wreck takes no more hits, so shots still in flight do not destroy it again.
        if (curArmor <= 0.0f)
        {
            return;
        }

        // The team's tank-health total receives the raw value, before the defence cut below, and
        // only tanks add to it.
        if (botType == BotType.Tank && curArmor > 0.0f)
        {
            GameController.instance.botController.teamsInfos[teamId].totalTanksHealth += value;
        }

        if (value < 0)
        {
            // Defence cuts the damage: with defence 0.06, a hit of -35 becomes -32.9.
            value -= value * defence;
        }

        // Example: a bot at armour 30 takes -35 with defence 0.06, which becomes -32.9 and leaves
        // -2.9, so the bot is destroyed. Healing past maxArmor is clamped back to it.
        curArmor += value;
        if (curArmor > maxArmor)
        {
            curArmor = maxArmor;
        }
        else if (curArmor <= 0)
        {
            DestroyBot();
        }
    }

    /// <summary>
    /// Delays the change; Bullet uses this to land damage after the shell's flight time.
    /// </summary>
    public void AddArmor(float value, float delay)
    {
        StartCoroutine(AddArmorCoroutine(value, delay));
    }

    private IEnumerator AddArmorCoroutine(float value, float delay)
    {
        yield return new WaitForSeconds(delay);
        AddArmor(value);
    }

    /// <summary>
    /// Order matters here. The bot leaves its team list first, which may end the battle. Then
    /// target is cleared and the component disabled, so both coroutine loops stop at their next
    /// check. Moving the wreck to the DestroyedBot layer takes it out of the Bot and BotPlane
    /// layers that Bullet raycasts against.
    /// </summary>
    public void DestroyBot()
    {
        if (controlByPlayer)
        {
            GameController.instance.battlePauseControler.OffSelfControll();
        }

        tempExplosionGO = Instantiate(destroyExplosion);
        tempExplosionTransform = tempExplosionGO.transform;
        tempExplosionTransform.position = transform.position;

        GameController.instance.botController.RemoveBot(this, teamId);
        target = null;
        changeMaterial.ChangeMaterialToDestroyed();
        changeLayer.Change(LayerMask.NameToLayer("DestroyedBot"));
        switch(botType)
        {
            case BotType.Tank:
                // A tank wreck loses navigation and becomes a physics body at 100 times its mass,
                // so live vehicles barely push it.
                agent.enabled = false;
                GetComponent<Rigidbody>().isKinematic = false;
                GetComponent<Rigidbody>().mass *= 100;
                break;
            case BotType.Plane:
                // A plane's flight script is stopped, and a large forward force sends the wreck
                // down under physics.
                GetComponent<Plane>().enabled = false;
                GetComponent<Rigidbody>().isKinematic = false;
                GetComponent<Rigidbody>().AddForce(transform.forward * 10000000);
                GetComponent<Rigidbody>().mass *= 2;
                break;
        }
        weapon.enabled = false;
        PlayDestroySound();
        // The obstacle makes navmesh agents route around the wreck.
        GetComponent<NavMeshObstacle>().enabled = true;
        this.enabled = false;
        nameRotate.gameObject.SetActive(false);

        if(botType == BotType.Tank)
        {
            greenZoneHolder.SetUpWay(false, targetToMove, this);
        }
    }

    /// <summary>
    /// Expects at least five values in this order: max armour, defence, damage, reload, detect
    /// radius. Armour is refilled to the new maximum.
    /// </summary>
    public void SetStartParams(float[] startParams)
    {
        maxArmor = startParams[0];
        curArmor = maxArmor;
        defence = startParams[1];
        damage = startParams[2];
        reload = startParams[3];
        detectRadius = startParams[4];
    }

    public void SetUpName(bool sandbox, int commandOrContry)
    {
        nameRotate.SetUp(sandbox, commandOrContry);
    }

    /// <summary>
    /// Each stat grows by its upgrade increment times the count at the same index, and counts may
    /// be negative. Example: increment 10 with upgrades[0] of 3 adds 30 to maxArmor. Must follow
    /// SetStartParams, which would overwrite these sums. Armour is refilled and added to the team
    /// total for every bot type.
    /// </summary>
    public void AddUpgrades(int[] upgrades)
    {
        maxArmor += PlayerData.instance.upgradeParams[0].increment * upgrades[0];
        curArmor = maxArmor;
        defence += PlayerData.instance.upgradeParams[1].increment * upgrades[1];
        damage += PlayerData.instance.upgradeParams[2].increment * upgrades[2];
        reload += PlayerData.instance.upgradeParams[3].increment * upgrades[3];
        detectRadius += PlayerData.instance.upgradeParams[4].increment * upgrades[4];

        GameController.instance.botController.teamsInfos[teamId].totalTanksHealth += curArmor;
    }

    private void PlayDestroySound()
    {
        switch(botType)
        {
            case BotType.Tank:
                AudioManager.instance.PlayTankExplosionSound((cameraMainTransform.position - transform.position).magnitude);
                break;
            case BotType.Artillery:
                AudioManager.instance.PlayTankExplosionSound((cameraMainTransform.position - transform.position).magnitude);
                break;
            case BotType.Plane:
                AudioManager.instance.PlayPlaneExplosionSound((cameraMainTransform.position - transform.position).magnitude);
                break;
            default:
                AudioManager.instance.PlayTankExplosionSound((cameraMainTransform.position - transform.position).magnitude);
                break;
        }
    }

    /// <summary>
    /// Tanks take a slot in engine source 0 and planes in source 1, starting at distance 100;
    /// idInAudio is that slot's index. Other types keep -1 and report no distance.
    /// </summary>
    void AddAudioEngine()
    {
        switch(botType)
        {
            case BotType.Tank:
                idInAudio = AudioManager.instance.vehicleAuidoSources[0].distances.Count;
                AudioManager.instance.vehicleAuidoSources[0].distances.Add(100);
                break;
            case BotType.Plane:
                idInAudio = AudioManager.instance.vehicleAuidoSources[1].distances.Count;
                AudioManager.instance.vehicleAuidoSources[1].distances.Add(100);
                break;
        }
    }

    public void SetAudioDistance()
    {
        switch (botType)
        {
            case BotType.Tank:
                // Writes only while the slot still exists in the list.
                if (AudioManager.instance.vehicleAuidoSources[0].distances.Count - 1 >= idInAudio)
                {
                    AudioManager.instance.vehicleAuidoSources[0].distances[idInAudio] = (transform.position - cameraMainTransform.position).magnitude;
                }
                break;
            case BotType.Plane:
                if (AudioManager.instance.vehicleAuidoSources[1].distances.Count - 1 >= idInAudio)
                {
                    AudioManager.instance.vehicleAuidoSources[1].distances[idInAudio] = (transform.position - cameraMainTransform.position).magnitude;
                }
                break;
        }
    }

    /// <summary>
    /// A move order clears stay and player control; the targeting loop then steers toward this
    /// point.
    /// </summary>
    public void StartMove(Vector3 target)
    {
        targetToMove = target;
        controlByPlayer = false;
        haveOrderMove = true;
        haveOrderStay = false;

        greenZoneHolder.SetUpWay(false, targetToMove, this);
        greenZoneHolder.SetUpWay(true, targetToMove, this);
    }

    public void StopPause()
    {
        greenZoneHolder.SetUpWay(false, targetToMove, this);
    }

    /// <summary>
    /// A stay order makes the targeting loop stop the agent on each poll.
    /// </summary>
    public void Stay()
    {
        controlByPlayer = false;
        haveOrderMove = false;
        haveOrderStay = true;

        greenZoneHolder.SetUpWay(false, targetToMove, this);
    }

    public void PrepareToControl()
    {
        nameRotate.DriveSprite.SetActive(true);
    }

    public void OffPrepareToControl()
    {
        nameRotate.DriveSprite.SetActive(false);
    }

    /// <summary>
    /// Hands the vehicle to direct player driving; if the bot is destroyed while driven, DestroyBot
    /// ends that through the battle pause controller.
    /// </summary>
    public void StartControl()
    {
        greenZoneHolder.SetUpWay(false, targetToMove, this);
        controlByPlayer = true;
        inBotSelfControler.StartRCCPlay();
        nameRotate.StartSelfControl();
        nameRotate.DriveSprite.SetActive(false);
    }

    public void StopControl()
    {
        Debug.Log("offController");
        greenZoneHolder.SetUpWay(false, targetToMove, this);
        controlByPlayer = false;
        inBotSelfControler.OffRCC();
        nameRotate.StopSelfConrol();
    }
}
