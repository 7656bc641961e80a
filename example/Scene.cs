using System.Reflection;
using SimuZen.SimulatorModes;
using SimuZen.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.ComponentBasedModel;
using VehicleDynamics.Sensor;
using VehiclePhysics;

/// <summary>
/// Builds each script's objects as a scene would, serialized fields included.
/// </summary>
public static class Scene
{
    public static Transform Child(string name, Transform parent, float x, float y, float z)
    {
        Transform transform = new GameObject(name).transform;
        transform.parent = parent;
        transform.localPosition = new Vector3(x, y, z);
        return transform;
    }

    public static T Add<T>(string name, Transform parent, float x, float y, float z) where T : Component, new()
    {
        return Child(name, parent, x, y, z).gameObject.AddComponent<T>();
    }

    // The scene loader sets serialized fields, private ones too.
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>A loader turned to face +X, its body on Default and a marker ahead on TransparentFX.</summary>
    public static VehicleSizeTest SizeTest()
    {
        VehicleBase vehicle = new GameObject("Loader").AddComponent<VehicleBase>();
        Add<BoxCollider>("Body", vehicle.transform, 0, 1, 0).size = new Vector3(3, 2, 8);
        Add<BoxCollider>("Marker", vehicle.transform, 0, 1, 10).gameObject.layer = 1;
        vehicle.transform.localPosition = new Vector3(5, 0, 0);
        vehicle.transform.localRotation = Quaternion.Euler(0, 90, 0);
        return vehicle.gameObject.AddComponent<VehicleSizeTest>();
    }
}

/// <summary>A dozer with its blade in front and its ripper behind, on terrain at height 0.</summary>
public class DozerScene
{
    public GameObject Dozer = new GameObject("Dozer");
    public AGXCollisionWithTerrain Terrain = new GameObject("Terrain").AddComponent<AGXCollisionWithTerrain>();
    public Rigidbody Body;
    public GearboxComponent Gearbox;
    public BladeParticlesFXDescriptor Blade;
    public RipperParticlesFXDescriptor Ripper;
    public BoxCollider BladeShape, RipperShape;

    public DozerScene()
    {
        Body = Dozer.AddComponent<Rigidbody>();
        Dozer.AddComponent<VehicleBase>();
        Dozer.AddComponent<VehicleContainer>();
        Gearbox = Dozer.AddComponent<GearboxComponent>();
        Dozer.AddComponent<SensorControllerComponent>();

        Blade = Scene.Add<BladeParticlesFXDescriptor>("Blade", Dozer.transform, 0, 1.5f, 3);
        Blade.stones = Scene.Add<ParticleSystem>("Stones", Blade.transform, 0, 0, 0);
        Blade.stonesSmoke = Scene.Add<ParticleSystem>("StonesSmoke", Blade.transform, 0, 0, 0);
        Blade.ambiental = Scene.Add<ParticleSystem>("Ambiental", Blade.transform, 0, 0, 0);
        ParticleSystem.ShapeModule shape = Blade.stones.shape;
        shape.position = new Vector3(0, 0, 0.5f);
        shape.scale = new Vector3(4, 0.5f, 1);
        Blade.groundLevelReference = Terrain.transform;
        Blade.leftCornerTransform = Scene.Child("LeftCorner", Blade.transform, -2, 0, 0);
        Blade.rightCornerTransform = Scene.Child("RightCorner", Blade.transform, 2, 0, 0);
        Blade.maxRelativeHeight = 2;
        Blade.minShapeY = -0.5f;
        Blade.maxShapeY = 0.5f;
        Blade.minTilt = 0.05f;
        Blade.minScaleX = 1;
        Blade.scaleReductionFactor = 2;
        Blade.minOffsetX = 0.5f;
        Blade.maxOffsetX = 1.5f;
        Blade.offsetFactor = 2;
        Blade.tiltHeightFactor = 1;
        BladeShape = Tool<BladeParticlesFXComponent>(Blade, "Bucket");

        Ripper = Scene.Add<RipperParticlesFXDescriptor>("Ripper", Dozer.transform, 0, 0.8f, -3);
        Ripper.stones = Scene.Add<ParticleSystem>("Stones", Ripper.transform, 0, 0, 0);
        Ripper.stonesSmoke = Scene.Add<ParticleSystem>("StonesSmoke", Ripper.transform, 0, 0, 0);
        Ripper.ambiental = Scene.Add<ParticleSystem>("Ambiental", Ripper.transform, 0, 0, 0);
        Ripper.referenceObject = Terrain.transform;
        Ripper.maxRelativeHeight = 1;
        Ripper.minShapePositionY = -0.3f;
        Ripper.maxShapePositionY = 0.3f;
        RipperShape = Tool<RipperParticlesFXComponent>(Ripper, "Ripper");
    }

    // The tool's dust component, and the tool's shape, tagged, that touches the terrain.
    BoxCollider Tool<T>(Component descriptor, string tag) where T : BaseVehicleComponent, new()
    {
        T fx = Dozer.AddComponent<T>();
        Scene.Set(fx, "collisionWithTerrain", Terrain);
        Scene.Set(fx, "sensorControllerComponent", Dozer.GetComponent<SensorControllerComponent>());
        Scene.Set(fx, "descriptor", descriptor);
        BoxCollider shape = Scene.Add<BoxCollider>(tag, descriptor.transform, 0, 0, 0);
        shape.gameObject.tag = tag;
        return shape;
    }

    /// <summary>Starts the dozer, and it drives on in D with the blade and the ripper in the ground.</summary>
    public DozerScene StartDigging()
    {
        Dozer.SendMessage("Start");
        Gearbox.automaticGear = GearboxAutomaticGear.D;
        Body.velocity = new Vector3(0, 0, 2);
        Terrain.gameObject.SendMessage("OnTriggerEnter", BladeShape);
        Terrain.gameObject.SendMessage("OnTriggerEnter", RipperShape);
        Dozer.SendMessage("Update");
        return this;
    }
}

/// <summary>A 2 x 1 x 2 m load standing at (0, 5, 0) above ground on layer 8, a hook and a download zone.</summary>
public class CraneScene
{
    public GameObject Cargo = new GameObject("Cargo");
    public Rigidbody Hook = new GameObject("Hook").AddComponent<Rigidbody>();
    public BoxCollider Zone = Scene.Add<BoxCollider>("DownloadZone", null, 10, 1, 0);
    public DownloadCargoZoneDescriptor ZoneDescriptor;
    public CraneCargoDescriptor Descriptor;
    public CargoCraneController Controller;

    public CraneScene()
    {
        BoxCollider ground = Scene.Add<BoxCollider>("Ground", null, 0, -0.5f, 0);
        ground.size = new Vector3(100, 1, 100);
        ground.gameObject.layer = 8;

        Zone.size = new Vector3(4, 2, 4);
        ZoneDescriptor = Zone.gameObject.AddComponent<DownloadCargoZoneDescriptor>();
        ZoneDescriptor.DownloadZoneCollider = Zone;
        ZoneDescriptor.zoneRenderer = Zone.gameObject.AddComponent<MeshRenderer>();
        ZoneDescriptor.defaultMat = ZoneDescriptor.zoneRenderer.material = new Material("ZoneDefault");
        ZoneDescriptor.highlightMat = new Material("ZoneHighlight");

        Cargo.transform.localPosition = new Vector3(0, 5, 0);
        Descriptor = Cargo.AddComponent<CraneCargoDescriptor>();
        Descriptor.CargoRigidbody = Cargo.AddComponent<Rigidbody>();
        Descriptor.CargoCollider = Scene.Add<BoxCollider>("Mesh", Cargo.transform, 0, 0, 0);
        Descriptor.LayerIfHooked = 2;
        BoxCollider trigger = Scene.Add<BoxCollider>("Trigger", Cargo.transform, 0, 0, 0);
        trigger.size = new Vector3(2, 1, 2);
        Descriptor.CargoTrigger = trigger.gameObject;
        Descriptor.RopesGO = Scene.Child("Ropes", Cargo.transform, 0, 1, 0).gameObject;
        Descriptor.RopesGO.SetActive(false);
        Descriptor.HookTriggerGO = Scene.Add<MeshRenderer>("HookTrigger", Cargo.transform, 0, 0.5f, 0);
        Descriptor.TriggerDefaultMat = Descriptor.HookTriggerGO.material = new Material("TriggerDefault");
        Descriptor.HookInTriggerMat = new Material("HookInTrigger");
        Descriptor.Base = Scene.Child("Base", Cargo.transform, 0, -0.5f, 0);

        Controller = Cargo.AddComponent<CargoCraneController>();
        Scene.Set(Controller, "_whatIsGround", (LayerMask)(1 << 8));
    }

    /// <summary>Starts the scene and the crane hooks the load.</summary>
    public CraneScene StartHooked()
    {
        Cargo.SendMessage("Start");
        Controller.CollectCargo(Hook.transform, Hook);
        return this;
    }
}

/// <summary>A truck with a 20 t payload and a retarder, a second user vehicle and the scene's services.</summary>
public class TruckScene
{
    public GameObject Context = new GameObject("SceneContext");
    public VehicleService Vehicles;
    public SimulatorModes Modes;
    public CargoManager Cargo;
    public RetarderComponent Retarder;
    public CargoAndRetarder CargoAndRetarder;

    public TruckScene(float payload = 20000, bool cargoOnTruck = true)
    {
        Vehicles = Context.AddComponent<VehicleService>();
        Modes = Context.AddComponent<SimulatorModes>();
        SceneInstaller installer = Context.AddComponent<SceneInstaller>();
        Scene.Set(installer, "vehicleService", Vehicles);
        Scene.Set(installer, "simulatorModes", Modes);

        foreach (string name in new[] { "Truck", "Escort" })
        {
            GameObject vehicle = new GameObject(name);
            vehicle.AddComponent<VehicleBase>();
            vehicle.AddComponent<VehicleContainer>();
            Vehicles.vehicles.Add(vehicle.AddComponent<UserVehicle>());
        }

        GameObject truck = Vehicles.vehicles[0].gameObject;
        GameObject holder = cargoOnTruck ? truck : new GameObject("Cargo");
        Cargo = holder.AddComponent<CargoManager>();
        Scene.Set(Cargo, "payload", payload);
        Retarder = Scene.Add<RetarderComponent>("Retarder", truck.transform, 0, 0, 0);
        Scene.Set(Retarder, "settings", new RetarderSettings { maxTorque = 3000, peakTorque = 3600 });
        CargoAndRetarder = holder.AddComponent<CargoAndRetarder>();
    }

    /// <summary>Runs the installer and injects as the scene context does, then sends Start.</summary>
    public void Start()
    {
        SceneInstaller installer = Context.GetComponent<SceneInstaller>();
        installer.InstallBindings();
        installer.Container.Inject(CargoAndRetarder);
        foreach (UserVehicle vehicle in Vehicles.vehicles) vehicle.gameObject.SendMessage("Start");
        Context.SendMessage("Start");
    }
}
