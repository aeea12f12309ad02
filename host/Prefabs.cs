// Vehicle prefabs as the editor holds them: a tank, plane or artillery of one side with its gun and
// shell pool, wreck materials, pause markers, name label and tap area. Made once a launch.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

namespace Host
{
    /// <summary>
    /// Each Vehicle call builds a fresh hierarchy. Only the materials and sprites fetched through
    /// Ui.Art are shared, so every vehicle of one side paints with the same hull Material object,
    /// and all sides share the tracks, wreck, aim and green ones.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>The name's character 7 is the side's digit (RemoveAllBots and TryDestroy parse it).</summary>
        public static GameObject Vehicle(int side, BotType kind)
        {
            // The whole build, the return included, runs inside the BuildingAssets scope, which is
            // disposed as the method leaves.
            using (EngineLoop.BuildingAssets())
            {
                bool plane = kind == BotType.Plane, tank = kind == BotType.Tank;
                // "Vehicle" fills characters 0 to 6, so side 2 with a plane gives "Vehicle2 Plane"
                // with the digit at index 7, and the side has to be one digit, 0 to 9, for that
                // reading to hold. Planes go on layer BotPlane; tanks and artillery go on Bot.
                var root = new GameObject("Vehicle" + side + " " + kind) { tag = "bot", layer = LayerMask.NameToLayer(plane ? "BotPlane" : "Bot") };
                // Kinematic, so forces and gravity do not move the body; the agent or other
                // scripts set its transform.
                root.AddComponent<Rigidbody>().isKinematic = true;
                BoxCollider body = root.AddComponent<BoxCollider>();
                // A centre 0.7 up with a height of 1.4 puts the bottom of the box at the root's
                // origin (0.7 - 0.7 = 0). Planes are twice as wide, 6 against 3.
                body.center = new Vector3(0, 0.7f, 0);
                body.size = plane ? new Vector3(6, 1.4f, 5) : new Vector3(3, 1.4f, 5);
                NavMeshAgent agent = root.AddComponent<NavMeshAgent>();
                agent.speed = 6;
                // Only tanks keep the agent enabled; planes and artillery get one that starts
                // disabled, as does the obstacle below.
                agent.enabled = tank;
                root.AddComponent<NavMeshObstacle>().enabled = false;

                Material hull = Ui.Art<Material>("hull " + side), tracks = Ui.Art<Material>("tracks");
                ChangeMaterial paint = root.AddComponent<ChangeMaterial>();
                // Both arrays keep the order hull, tracks, so each destroyed material lines up
                // with the start material it replaces.
                paint.startMaterials = new[] { hull, tracks };
                paint.destroyedMaterials = new[] { Ui.Art<Material>("wreck"), Ui.Art<Material>("wreck tracks") };
                root.AddComponent<ChangeLayer>();
                Bot bot = root.AddComponent<Bot>();
                Weapon weapon = root.AddComponent<Weapon>();
                GunWithObjectPooling gun = root.AddComponent<GunWithObjectPooling>();
                PauseController pause = root.AddComponent<PauseController>();
                GreenZoneHolder route = root.AddComponent<GreenZoneHolder>();
                root.AddComponent<InBotSelfControler>();
                root.AddComponent<RCCCarControllerV2>().enabled = false;

                Mesh("Hull", root, Vector3.zero, hull);
                // Hull, Turret and Barrel chain as root, child and grandchild. The turret sits 0.5
                // below the root on a plane and 1.5 above it otherwise; the barrel sits 1 ahead of
                // the turret and the muzzle 2 ahead of the barrel.
                Transform turret = Mesh("Turret", root, new Vector3(0, plane ? -0.5f : 1.5f, 0), hull).transform;
                Transform barrel = Mesh("Barrel", turret.gameObject, new Vector3(0, 0, 1), hull).transform;
                weapon.turretTransform = turret;
                weapon.turrentBarrelTransform = barrel;
                weapon.weaponEndTransform = Child("Muzzle", barrel.gameObject, new Vector3(0, 0, 2)).transform;
                weapon.fireEffectGO = Effect("Muzzle Flash", true);

                // The shell template is inactive and has no parent, so it stays out of the
                // vehicle's hierarchy. The gun gets its projectile component as prefab, and a
                // plane's template is named Bomb where others get Shell.
                GameObject shell = new GameObject(plane ? "Bomb" : "Shell");
                shell.SetActive(false);
                Child("Trail", shell, Vector3.zero).AddComponent<ParticleSystem>();
                gun.prefab = shell.AddComponent<ProjectileWithObjectPooling>();
                Bullet bullet = shell.AddComponent<Bullet>();
                bullet.isBomb = plane;
                bullet.explosions = new[] { Effect("Hit Explosion", true), Effect("Hit Smoke", true) };
                // The aim marker sits 20 ahead of the root with its renderer off; the gun keeps
                // both its transform and its renderer.
                MeshRenderer aim = Mesh("Aim", root, new Vector3(0, 0, 20), Ui.Art<Material>("aim"));
                aim.enabled = false;
                gun.tr = aim.transform;
                gun.trMech = aim;

                // Only tanks get a Tracks mesh in bot.traks; for the other kinds it stays unset.
                if (tank)
                {
                    bot.traks = Mesh("Tracks", root, Vector3.zero, tracks).gameObject;
                }
                // The fire child starts inactive, one unit above the root through its Explosions
                // parent.
                GameObject explosions = Child("Explosions", root, Vector3.up);
                paint.explosions = explosions.AddComponent<Explosions>();
                paint.explosions.fire = Child("Fire", explosions, Vector3.zero, false);
                paint.explosions.fire.AddComponent<ParticleSystem>();
                bot.botType = kind;
                // Unlike the muzzle flash and the hit effects, the wreck explosion is built with
                // pooled false.
                bot.destroyExplosion = Effect("Wreck Explosion", false);

                pause.GreenZone = Mesh("Green Zone", root, Vector3.zero, Ui.Art<Material>("green")).gameObject;
                pause.GreenZone.SetActive(false);
                // There are five route markers in all: Route End, then Route 1 to Route 4 from
                // Enumerable.Range(1, 4), each tied to this vehicle's Bot.
                route.greenZone = Marker("Route End", root, bot);
                route.greenWayZone = Enumerable.Range(1, 4).Select(i => Marker("Route " + i, root, bot)).ToArray();
                bot.greenZoneHolder = route;

                // The label floats 4 above the root. Its flag sits 1 above the label and its drive
                // sprite 2 above it, and the drive sprite starts inactive.
                GameObject name = Child("Name", root, new Vector3(0, 4, 0));
                bot.nameRotate = name.AddComponent<NameRotate>();
                bot.nameRotate.mechText = name.AddComponent<TextMesh>();
                bot.nameRotate.flag = Child("Flag", name, Vector3.up).AddComponent<SpriteRenderer>();
                bot.nameRotate.DriveSprite = Child("Drive Sprite", name, Vector3.up * 2, false);
                bot.nameRotate.DriveSprite.AddComponent<SpriteRenderer>().sprite = Ui.Art<Sprite>("drive");

                // The tap trigger shares the root's layer and is larger than the body on every
                // side: 9 by 8 against 6 by 5 for planes, and 5 by 6 against 3 by 5 for the
                // others.
                GameObject tap = Child("Tap Area", root, Vector3.zero);
                tap.tag = "BotTrigger";
                tap.layer = root.layer;
                BoxCollider tapBox = tap.AddComponent<BoxCollider>();
                tapBox.isTrigger = true;
                tapBox.center = new Vector3(0, 0.75f, 0);
                tapBox.size = plane ? new Vector3(9, 1.5f, 8) : new Vector3(5, 1.5f, 6);

                if (plane)
                {
                    // Planes alone get a Plane component, with one propeller 2.6 ahead of the root
                    // and 0.75 up.
                    Plane wings = root.AddComponent<Plane>();
                    wings.propellerTransforms = new[] { Mesh("Propeller", root, new Vector3(0, 0.75f, 2.6f), hull).transform };
                    wings.propellerRotationVector = new Vector3(0, 0, 10);
                }
                return root;
            }
        }

        /// <summary>
        /// SetParent with worldPositionStays false, followed by localPosition, makes the position
        /// relative to the parent. Passing active false creates the child inactive.
        /// </summary>
        static GameObject Child(string name, GameObject parent, Vector3 position, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = position;
            go.SetActive(active);
            return go;
        }

        static MeshRenderer Mesh(string name, GameObject parent, Vector3 position, Material material)
        {
            // This uses sharedMaterial, so no copy is made, and meshes given the same Art material
            // all reference one object.
            MeshRenderer r = Child(name, parent, position).AddComponent<MeshRenderer>();
            r.sharedMaterial = material;
            return r;
        }

        /// <summary>A particle effect; pooled ones switch off after their time instead of being destroyed.</summary>
        static GameObject Effect(string name, bool pooled)
        {
            // Effects get no parent and the same delay of 2; only the pooled flag differs between
            // them.
            var go = new GameObject(name);
            go.AddComponent<ParticleSystem>();
            DestroyObject d = go.AddComponent<DestroyObject>();
            d.isNeedDeactivate = pooled;
            d.delay = 2;
            return go;
        }

        /// <summary>A route marker: hidden until an order shows it, it hides when its own unit drives into it.</summary>
        static GameObject Marker(string name, GameObject root, Bot owner)
        {
            // Markers sit on the Ignore Raycast layer with a 2 by 2 by 2 trigger, start inactive,
            // and their GreenCube holds the owning Bot.
            GameObject go = Mesh(name, root, Vector3.zero, Ui.Art<Material>("green")).gameObject;
            go.layer = LayerMask.NameToLayer("Ignore Raycast");
            go.AddComponent<GreenCube>().ownerBot = owner;
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(2, 2, 2);
            go.SetActive(false);
            return go;
        }
    }
}
