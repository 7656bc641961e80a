// Plays the engine's part: builds each script's scene, sends the engine's messages and prints what
// the scripts computed. An optional argument names the wheel settings file to load.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;

static string Particles(ParticleSystem stones, ParticleSystem smoke, ParticleSystem ambiental)
{
    return $"stones {stones.isEmitting}, smoke {smoke.isEmitting}, ambient {ambiental.isEmitting}; stones emitter at {stones.shape.position} scale {stones.shape.scale}";
}

Console.WriteLine("== Blade and ripper dust ==");
DozerScene dozer = new DozerScene().StartDigging();
void PrintDust(string step)
{
    dozer.Dozer.SendMessage("Update");
    Console.WriteLine($"-- {step}\nblade:  {Particles(dozer.Blade.stones, dozer.Blade.stonesSmoke, dozer.Blade.ambiental)}");
    Console.WriteLine($"ripper: {Particles(dozer.Ripper.stones, dozer.Ripper.stonesSmoke, dozer.Ripper.ambiental)}");
}
PrintDust("in D at 7.2 km/h, both tools in the ground, blade at 1.5 m, ripper at 0.8 m");
dozer.Blade.transform.localPosition = new Vector3(0, 0.2f, 3);
dozer.Blade.transform.localRotation = Quaternion.Euler(0, 0, 10);
dozer.Ripper.transform.localPosition = new Vector3(0, 0.25f, -3);
PrintDust("blade lowered to 0.2 m and tilted 10 degrees, ripper lowered to 0.25 m");
dozer.Gearbox.automaticGear = GearboxAutomaticGear.N;
PrintDust("gearbox in N");

Console.WriteLine("\n== Crane cargo, height and download zone ==");
CraneScene crane = new CraneScene();
DownloadCargoZoneDescriptor zone = crane.ZoneDescriptor;
void PrintCargo()
{
    ConfigurableJoint joint = crane.Cargo.GetComponent<ConfigurableJoint>();
    crane.Cargo.SendMessage("FixedUpdate");
    Console.WriteLine($"hooked {crane.Controller.IsHooked()}, height {crane.Descriptor.Height:F2}, ropes shown {crane.Descriptor.RopesGO.activeSelf}, " +
        $"centre of mass {crane.Descriptor.CargoRigidbody.centerOfMass}, trigger material {crane.Descriptor.HookTriggerGO.material.name}, " +
        $"inside zone {crane.Controller.IsCargoCompletelyInsideDownloadZone()}, zone material {zone.zoneRenderer.material.name}");
    Console.WriteLine(joint ? $"  joint to {joint.connectedBody.gameObject.name}, anchor {joint.anchor}, motion {joint.xMotion}/{joint.yMotion}/{joint.zMotion}, " +
        $"angular {joint.angularXMotion}/{joint.angularYMotion}/{joint.angularZMotion}, X {joint.lowAngularXLimit.limit}..{joint.highAngularXLimit.limit}, Z {joint.angularZLimit.limit}" : "  no joint");
}
crane.Controller.SetTriggerContactMat();
Console.WriteLine($"hook touches the trigger: trigger material {crane.Descriptor.HookTriggerGO.material.name}");
crane.StartHooked();
PrintCargo();
Console.WriteLine("-- load carried into the download zone");
crane.Cargo.transform.localPosition = new Vector3(10, 1, 0);
crane.Cargo.SendMessage("OnTriggerEnter", crane.Zone);
PrintCargo();
crane.Controller.ReleaseCargo();
Console.WriteLine("-- released");
PrintCargo();
crane.Cargo.SendMessage("OnTriggerExit", crane.Zone);
Console.WriteLine($"-- left the zone: zone material {zone.zoneRenderer.material.name}");

Console.WriteLine("\n== Cargo-aware retarder and tyre grip ==");
TruckScene trucks = new TruckScene();
void PrintTrucks()
{
    Console.WriteLine($"fill {trucks.Cargo.FillLevel():F2}: retarder max {trucks.Retarder.MaxTorque:F0} N m, peak {trucks.Retarder.PeakTorque:F0} N m; " +
        string.Join(", ", trucks.Vehicles.vehicles.Select(v => $"{v.gameObject.name} friction {string.Join("/", v.Dynamics.VehicleBase.wheelFrictionMultipliers)}")));
}
PrintTrucks();
trucks.Cargo.SetLoad(5000);
Console.WriteLine("-- 5 t loaded, vehicles ready");
trucks.Start();
PrintTrucks();
foreach (float load in new[] { 10000f, 20000f })
{
    Console.WriteLine($"-- load changed to {load / 1000} t");
    trucks.Cargo.SetLoad(load);
    PrintTrucks();
}

Console.WriteLine("\n== Vehicle size gizmo ==");
Scene.SizeTest().gameObject.SendMessage("OnDrawGizmos");

Console.WriteLine("\n== Wheel force-feedback settings ==");
string settingsFile = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "SimucubeSettings.json");
JALTALOR_VPWheelDeviceInput input = new GameObject("Wheel").AddComponent<JALTALOR_VPWheelDeviceInput>();
SimucubeFileSettingsUtils.LoadFromJSON(settingsFile, input);
Console.WriteLine($"{settingsFile}:");
Console.WriteLine(string.Join(", ", input.GetType().GetFields().Select(f => $"{f.Name} {f.GetValue(input)}")));
