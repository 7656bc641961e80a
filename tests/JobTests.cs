/*
 * Tests for a vehicle work simulation: dozer blade and ripper dust, crane hooking and the download
 * zone light, truck load effects on retarder torque and tyre friction, the vehicle size gizmo, and
 * loading wheel device settings from JSON. Each test builds a scene helper, calls Unity callbacks
 * such as Update, FixedUpdate, OnTriggerEnter and OnDrawGizmos by name through SendMessage, and
 * then checks component state. Nothing runs between those calls, so every state change under test
 * comes from an explicit message.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using static UnityEngine.ConfigurableJointMotion;

// One class, so the tests share the engine's static physics scene one at a time.
public class JobTests
{
    [Fact]
    public void BladeDustPlaysAndStonesFollowBladeHeight()
    {
        DozerScene dozer = new DozerScene().StartDigging();
        // Digging must start all three particle systems of the blade: stones, stones smoke and
        // ambient dust.
        Assert.True(dozer.Blade.stones.isEmitting && dozer.Blade.stonesSmoke.isEmitting && dozer.Blade.ambiental.isEmitting);
        Assert.Equal(0.25f, dozer.Blade.stones.shape.position.y, 3);
        dozer.Blade.transform.localPosition = new Vector3(0, 0.5f, 3);
        // Running Update by hand lets the new blade height reach the stone emitter's shape before
        // it is read.
        dozer.Dozer.SendMessage("Update");
        Assert.Equal(-0.25f, dozer.Blade.stones.shape.position.y, 3);
    }

    [Fact]
    public void RipperDustPlaysAndStonesFollowRipperHeight()
    {
        DozerScene dozer = new DozerScene().StartDigging();
        Assert.True(dozer.Ripper.stones.isEmitting && dozer.Ripper.stonesSmoke.isEmitting && dozer.Ripper.ambiental.isEmitting);
        Assert.Equal(0.18f, dozer.Ripper.stones.shape.position.y, 3);
        dozer.Ripper.transform.localPosition = new Vector3(0, 0.25f, -3);
        dozer.Dozer.SendMessage("Update");
        Assert.Equal(-0.15f, dozer.Ripper.stones.shape.position.y, 3);
    }

    [Theory]
    [InlineData("contact")]
    [InlineData("gear")]
    [InlineData("speed")]
    public void DustStopsWhenOneConditionGoes(string condition)
    {
        // Each case starts from a digging dozer and removes just one condition, so dust needing
        // all of them is checked one condition at a time.
        DozerScene dozer = new DozerScene().StartDigging();
        if (condition == "contact")
        {
            // Both shapes must leave the terrain trigger; leaving only one could keep the other
            // tool's contact alive.
            dozer.Terrain.gameObject.SendMessage("OnTriggerExit", dozer.BladeShape);
            dozer.Terrain.gameObject.SendMessage("OnTriggerExit", dozer.RipperShape);
        }
        if (condition == "gear") dozer.Gearbox.automaticGear = GearboxAutomaticGear.N;
        // A forward speed of 0.02 is expected to count as too slow for dust.
        if (condition == "speed") dozer.Body.velocity = new Vector3(0, 0, 0.02f);
        dozer.Dozer.SendMessage("Update");
        ParticleSystem[] all = { dozer.Blade.stones, dozer.Blade.stonesSmoke, dozer.Blade.ambiental, dozer.Ripper.stones, dozer.Ripper.stonesSmoke, dozer.Ripper.ambiental };
        // Stopping is checked on all six systems, blade and ripper alike, whichever condition
        // went.
        Assert.DoesNotContain(all, particles => particles.isEmitting);
    }

    [Theory]
    [InlineData(10f, 1.2946f, 1.2054f)]
    [InlineData(-10f, 1.2946f, -1.2054f)]
    [InlineData(0f, 4f, 0f)]
    public void TiltedBladeNarrowsStonesTowardItsTilt(float degrees, float scaleX, float offsetX)
    {
        // At 0 degrees the stones span scale 4 with no offset; at plus or minus 10 degrees they
        // narrow to about 1.29, and the x offset takes the sign of the tilt.
        DozerScene dozer = new DozerScene().StartDigging();
        dozer.Blade.transform.localPosition = new Vector3(0, 0.2f, 3);
        dozer.Blade.transform.localRotation = Quaternion.Euler(0, 0, degrees);
        dozer.Dozer.SendMessage("Update");
        Assert.Equal(scaleX, dozer.Blade.stones.shape.scale.x, 3);
        Assert.Equal(offsetX, dozer.Blade.stones.shape.position.x, 3);
    }

    [Fact]
    public void CraneHooksWithLimitedJointAndReleasesIt()
    {
        CraneScene crane = new CraneScene();
        Rigidbody cargo = crane.Descriptor.CargoRigidbody;
        // A custom centre of mass is set first, so the test can check that release restores this
        // exact value and not a default.
        cargo.centerOfMass = new Vector3(0, -0.2f, 0);
        crane.Controller.SetTriggerContactMat();
        Assert.Same(crane.Descriptor.HookInTriggerMat, crane.Descriptor.HookTriggerGO.material);

        crane.StartHooked();
        ConfigurableJoint joint = crane.Cargo.GetComponent<ConfigurableJoint>();
        Assert.Same(crane.Hook, joint.connectedBody);
        // Linear motion and yaw are locked, while the load can still swing about its X and Z axes.
        Assert.Equal(new[] { Locked, Locked, Locked, Limited, Locked, Limited }, new[] { joint.xMotion, joint.yMotion, joint.zMotion, joint.angularXMotion, joint.angularYMotion, joint.angularZMotion });
        Assert.Equal((-30f, 30f, 30f), (joint.lowAngularXLimit.limit, joint.highAngularXLimit.limit, joint.angularZLimit.limit));
        Assert.True(cargo.centerOfMass == new Vector3(0, 0.5f, 0));
        Assert.True(crane.Controller.IsHooked() && crane.Descriptor.RopesGO.activeSelf);
        Assert.Same(crane.Descriptor.TriggerDefaultMat, crane.Descriptor.HookTriggerGO.material);

        crane.Controller.ReleaseCargo();
        Assert.Null(crane.Cargo.GetComponent<ConfigurableJoint>());
        Assert.True(cargo.centerOfMass == new Vector3(0, -0.2f, 0));
        Assert.False(crane.Controller.IsHooked() || crane.Descriptor.RopesGO.activeSelf);
    }

    [Fact]
    public void CraneCargoHeightWhileHookedAndZeroOnceReleased()
    {
        CraneScene crane = new CraneScene().StartHooked();
        crane.Cargo.SendMessage("FixedUpdate");
        Assert.Equal(4.5f, crane.Descriptor.Height, 3);
        crane.Controller.ReleaseCargo();
        crane.Cargo.SendMessage("FixedUpdate");
        // Once released, the reported height drops to exactly zero and is not the cargo's last
        // position.
        Assert.Equal(0f, crane.Descriptor.Height);
    }

    /// <summary>
    /// Moves the cargo to the given x, runs one FixedUpdate, and reports whether the zone renderer
    /// now shows the highlight material.
    /// </summary>
    static bool ZoneLit(CraneScene crane, float cargoX)
    {
        crane.Cargo.transform.localPosition = new Vector3(cargoX, 1, 0);
        crane.Cargo.SendMessage("FixedUpdate");
        return crane.ZoneDescriptor.zoneRenderer.material == crane.ZoneDescriptor.highlightMat;
    }

    [Fact]
    public void DownloadZoneLitWhileHookedLoadIsFullyInside()
    {
        CraneScene crane = new CraneScene().StartHooked();
        crane.Cargo.SendMessage("OnTriggerEnter", crane.Zone);
        Assert.True(ZoneLit(crane, 10));
    }

    [Fact]
    public void DownloadZoneLightFollowsCornersReleasePickupAndExit()
    {
        CraneScene crane = new CraneScene().StartHooked();
        crane.Cargo.SendMessage("OnTriggerEnter", crane.Zone);
        // At x 11.5 one side of the load sticks out of the zone.
        Assert.False(ZoneLit(crane, 11.5f));
        crane.Controller.ReleaseCargo();
        Assert.False(ZoneLit(crane, 11.5f));

        crane.Controller.CollectCargo(crane.Hook.transform, crane.Hook);
        Assert.True(ZoneLit(crane, 10));
        crane.Controller.ReleaseCargo();
        Assert.True(ZoneLit(crane, 11.5f));
        // Once picked up again, the light follows the load's corners again, so 11.5 turns it off.
        crane.Controller.CollectCargo(crane.Hook.transform, crane.Hook);
        Assert.False(ZoneLit(crane, 11.5f));

        Assert.True(ZoneLit(crane, 10));
        // Leaving the zone trigger turns the light off even with the load fully inside.
        crane.Cargo.SendMessage("OnTriggerExit", crane.Zone);
        Assert.False(ZoneLit(crane, 10));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RetarderAndEveryTyreFollowFillLevelWithoutCompounding(bool cargoOnTruck)
    {
        TruckScene trucks = new TruckScene(cargoOnTruck: cargoOnTruck);
        trucks.Start();
        trucks.Cargo.SetLoad(10000);
        // At load 10000 both torques are 0.9 of the full-load values, 2700 of 3000 and 3240 of
        // 3600, and every tyre gets 0.825.
        Assert.Equal(2700f, trucks.Retarder.MaxTorque, 2);
        Assert.Equal(3240f, trucks.Retarder.PeakTorque, 2);
        Assert.All(trucks.Vehicles.vehicles.SelectMany(v => v.Dynamics.VehicleBase.wheelFrictionMultipliers), f => Assert.Equal(0.825f, f, 3));
        trucks.Cargo.SetLoad(20000);
        // Going back to 20000 gives the original 3000 and 3600 rather than 0.9 of 2700, which
        // shows each load scales the base values instead of the last result.
        Assert.Equal((3000f, 3600f), (trucks.Retarder.MaxTorque, trucks.Retarder.PeakTorque));
    }

    [Theory]
    [InlineData(true, 20000f)]
    [InlineData(false, 0f)]
    public void InstructorModeOrNoPayloadChangesNothing(bool instructorMode, float payload)
    {
        // Instructor mode with a payload of 20000, or no instructor mode with a payload of 0, must
        // leave torques and friction at their base values.
        TruckScene trucks = new TruckScene(payload);
        trucks.Modes.instructorMode = instructorMode;
        trucks.Start();
        trucks.Cargo.SetLoad(10000);
        Assert.Equal((3000f, 3600f), (trucks.Retarder.MaxTorque, trucks.Retarder.PeakTorque));
        Assert.All(trucks.Vehicles.vehicles.SelectMany(v => v.Dynamics.VehicleBase.wheelFrictionMultipliers), f => Assert.Equal(1f, f));
    }

    [Fact]
    public void SizeGizmoDrawsFrontBackAndBoxOfTurnedVehicleOnItsLayer()
    {
        TextWriter console = Console.Out;
        StringWriter drawn = new StringWriter();
        // Gizmo calls are written to the console, so Console.Out is swapped for a StringWriter to
        // capture them and then put back.
        Console.SetOut(drawn);
        Scene.SizeTest().gameObject.SendMessage("OnDrawGizmos");
        Console.SetOut(console);
        // The marker on another layer, 10 m ahead, is left out.
        Assert.Equal(new[] {
            "Gizmos sphere at (9.00, 1.00, 0.00) radius 0.20",
            "Gizmos sphere at (1.00, 1.00, -0.00) radius 0.20",
            "Gizmos cube at (5.00, 1.00, 0.00) size (3.00, 2.00, 8.00) along (1.00, 0.00, 0.00)" },
            drawn.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }

    static JALTALOR_VPWheelDeviceInput Input() { return new GameObject("Wheel").AddComponent<JALTALOR_VPWheelDeviceInput>(); }

    [Fact]
    public void LoadFromJSONCopiesValuesAndZeroesMissingKeys()
    {
        // GetTempFileName creates the file, so the JSON written next is the file's whole content.
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "{ \"configuredWheelRange\": 540, \"enableRumble\": true, \"force\": 7, \"sineFrequencyFactor\": 2.5 }");
        JALTALOR_VPWheelDeviceInput input = Input();
        // Values set before loading whose keys the JSON lacks are expected to come back as 0 and
        // false, not kept.
        input.forceIntensity = 3;
        input.enableSine = true;
        SimucubeFileSettingsUtils.LoadFromJSON(file, input);
        Assert.Equal((540f, true, 7, 2.5f), (input.configuredWheelRange, input.enableRumble, input.force, input.sineFrequencyFactor));
        Assert.Equal((0f, false), (input.forceIntensity, input.enableSine));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("{ \"configuredWheelRange\": 540, ")]
    public void MissingOrMalformedSettingsThrowAndLeaveInput(string content)
    {
        // A fresh random directory under the temp path; in the null case it is never created, so
        // the file is missing.
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "wheel.json");
        if (content != null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, content);
        }
        JALTALOR_VPWheelDeviceInput input = Input();
        input.configuredWheelRange = 900;
        // ThrowsAny accepts any exception type, so missing files and parse errors both pass.
        Assert.ThrowsAny<Exception>(() => SimucubeFileSettingsUtils.LoadFromJSON(file, input));
        // The earlier 900 must survive, so a failed load is expected to leave the input unchanged.
        Assert.Equal(900f, input.configuredWheelRange);
    }
}
