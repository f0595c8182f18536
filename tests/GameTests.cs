/*
 * Plays the game's scene through scripted input and checks movement, camera, resource clusters,
 * the inventory grid, the jet pack, deaths and scenery. A new class instance is made for each
 * test, so its constructor rebuilds the scene before every test. Each test sends text lines
 * through Play. Each line starts with a number, followed by key names, Name=value axis settings or
 * an x,y screen position. The lines run in order, and the test then reads the resulting objects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test builds the example's scene and plays it with typed input lines.</summary>
public class GameTests {
    /// <summary>
    /// These are x,y pixel positions inside the camera's default 800 by 600 view: the first two
    /// inventory pieces and corners of the fuel grid.
    /// </summary>
    const string FirstPiece = "88,404", SecondPiece = "227,404", GridTopLeft = "534,199", GridTopRight = "601,199", GridBottomRight = "601,132";

    public GameTests() {
        // Registers the builder as scene 0 and loads it, so no test sees objects or state left by
        // the previous one.
        Host.Register(0, Scene.Build);
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Lines run strictly in order, and each one builds on the state left by the one before.
    /// </summary>
    static void Play(params string[] lines) => Array.ForEach(lines, line => Program.Play(line));
    /// <summary>
    /// These shortcuts look up the player again on every use, because deaths and reaching space
    /// replace Scene.player with a new object.
    /// </summary>
    static Inventory Bag => Scene.player.GetComponent<Inventory>();
    static JetPackMovement Jet => Scene.player.GetComponent<JetPackMovement>();
    static Transform Cam => Camera.main.transform;
    /// <summary>
    /// The first line presses Mouse0 at the start position and the second holds it while moving to
    /// the target. The third line names no button, so the press ends at the target.
    /// </summary>
    static void Drag(string from, string to) => Play("0.05 Mouse0 " + from, "0.2 Mouse0 " + to, "0.05 " + to);
    /// <summary>
    /// Spawner 1 walks right for about 2.22 seconds and spawner 3 for about 6.67. Spawner 0 just
    /// waits 0.5 seconds. The idle second afterwards lets the player settle.
    /// </summary>
    static void WalkTo(int spawner) => Play(spawner > 0 ? $"{spawner * 20 / 9f} Horizontal=1" : "0.5", "1");
    /// <summary>
    /// Allows 0.01 either way for float rounding.
    /// </summary>
    static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.01f, expected + 0.01f);

    [Fact]
    public void Walking_and_turning_move_the_player_but_not_while_the_inventory_is_open() {
        Play("1 Horizontal=1", "1 Mouse_X=0.5");
        Near(9, Scene.player.transform.position.x);
        Near(90, Scene.player.transform.eulerAngles.y);
        // E opens the inventory, and the same walking and turning input afterwards must leave
        // position and heading unchanged.
        Play("0.5 E", "1 Vertical=1 Mouse_X=1");
        Near(9, Scene.player.transform.position.x);
        Near(90, Scene.player.transform.eulerAngles.y);
    }

    [Fact]
    public void Camera_follows_behind_moves_with_mouse_y_and_parks_level_at_the_inventory() {
        CameraMovement follow = Cam.GetComponent<CameraMovement>();
        Play("1 Horizontal=1", "1");
        // The camera has reached its follow anchor, and a dot product above 0.999 means it points
        // within about 2.6 degrees of the player.
        Assert.True((Cam.position - follow.camPosObj.position).sqrMagnitude < 0.01f);
        Assert.True(Vector3Dot(Cam.forward, (Scene.player.transform.position - Cam.position).normalized) > 0.999f);
        float height = Cam.position.y;
        Play("0.5 Mouse_Y=1");
        // Mouse_Y of 1 for half a second must lower the camera by more than one unit.
        Assert.True(Cam.position.y < height - 1);
        Play("0.5 E");
        // With the inventory open, the camera sits exactly at inventoryPos and its pitch is level.
        Assert.Equal(follow.inventoryPos.position, Cam.position);
        Near(0, Cam.eulerAngles.x);
    }

    /// <summary>
    /// This is a plain dot product; with unit vectors it gives the cosine of the angle between
    /// them.
    /// </summary>
    static float Vector3Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    [Fact]
    public void Clusters_take_pool_and_fuel_from_their_height_band_with_a_tinted_cube_for_each_1() {
        Play("0.5");
        // Sorting by height lines each cluster up with its band, lowest first.
        ResourceController[] clusters = Object.FindObjectsOfType<ResourceController>().OrderBy(c => c.transform.position.y).ToArray();
        Assert.Equal(new[] { 4, 8, 12, 16 }, clusters.Select(c => c.fuel));
        // Keeps the part of the shape name before "Rock", so "DoubleRock" gives "Double".
        Assert.Equal(new[] { "Single", "Double", "Triple", "Quadruple" }, clusters.Select(c => c.myShape.name.Split("Rock")[0]));
        Assert.Equal(new[] { 1, 2, 3, 4 }, clusters.Select(c => c.transform.childCount));
        foreach(ResourceController c in clusters) {
            foreach(Transform cube in c.transform) {
                // Each cube's green is the cluster colour's green minus 0.0625 for each fuel unit
                // below 16. A fuel-4 cluster loses 12 × 0.0625 = 0.75.
                Near(c.myCol.g - (16 - c.fuel) * 0.0625f, cube.GetComponent<MeshRenderer>().material.color.g);
            }
        }
    }

    [Fact]
    public void Clicking_a_cluster_in_range_collects_it_and_its_spawner_grows_another() {
        // A click half a second in collects the nearest single rock and leaves 3 of the 4
        // clusters.
        Play("0.5", "0.1 Mouse0");
        Assert.Equal(new[] { "SingleRock" }, Bag.inventoryContents.Select(s => s.name));
        Assert.Equal(3, Object.FindObjectsOfType<ResourceController>().Length);
        // After 2.5 seconds the spawner has grown a new cluster, and a second click adds another
        // 4-fuel rock.
        Play("2.5", "0.1 Mouse0");
        Assert.Equal(new[] { 4, 4 }, Bag.fuels);
    }

    [Fact]
    public void A_click_out_of_range_or_with_a_full_inventory_takes_nothing() {
        // Walking right for 1.1 seconds puts the cluster out of reach, so the click takes nothing.
        Play("0.5", "1.1 Horizontal=1", "0.1 Mouse0");
        Assert.Empty(Bag.inventoryContents);
        // With iTotal at 0 the bag counts as full, so even back in range the click must fail and
        // all four clusters remain.
        Bag.iTotal = 0;
        Play("1.1 Horizontal=-1", "0.1 Mouse0");
        Assert.Empty(Bag.inventoryContents);
        Assert.Equal(4, Object.FindObjectsOfType<ResourceController>().Length);
    }

    [Fact]
    public void The_inventory_shows_pieces_in_a_row_typed_by_shape_and_keeps_them_when_closed() {
        Play("0.5", "0.1 Mouse0", "2.5", "0.1 Mouse0", "0.5 E");
        InventoryRockSelection[] pieces = Object.FindObjectsOfType<InventoryRockSelection>();
        Assert.Equal(2, pieces.Length);
        Assert.All(pieces, p => Assert.Equal(("GroundResource", 4), (p.type, p.fuel)));
        // Pieces sit one gridSpacing apart on x, on the same row.
        Near(Bag.gridSpacing, pieces[1].transform.position.x - pieces[0].transform.position.x);
        Near(pieces[0].transform.position.y, pieces[1].transform.position.y);
        // The bare 0.05 line leaves a step without E, so the next E is a separate press that
        // closes the inventory.
        Play("0.05", "0.1 E");
        Assert.Empty(Object.FindObjectsOfType<InventoryRockSelection>());
        Assert.Equal(2, Bag.inventoryContents.Count);
        Play("0.05", "0.5 E");
        Assert.Equal(2, Object.FindObjectsOfType<InventoryRockSelection>().Length);
    }

    [Fact]
    public void Closing_while_the_pieces_are_built_or_after_collecting_with_the_inventory_open_keeps_every_rock() {
        // Opens and closes within 0.02-second steps, while the pieces are still being built. Half
        // a second later none may be left on screen.
        Play("0.5", "0.1 Mouse0", "2.5", "0.1 Mouse0", "2.5", "0.02 E", "0.02", "0.02 E", "0.5");
        Assert.Empty(Object.FindObjectsOfType<InventoryRockSelection>());
        Play("0.5 E", "0.05 Mouse0 " + FirstPiece, "0.05", "0.1 E", "0.05", "0.5 E");
        // After the grab, close and reopen, three 4-fuel pieces must show.
        Assert.Equal(new[] { 4, 4, 4 }, Object.FindObjectsOfType<InventoryRockSelection>().Select(p => p.fuel));
    }

    [Fact]
    public void A_piece_grabbed_back_while_the_pieces_are_built_keeps_the_rest_and_their_fuels() {
        PlaceFirstRock(1);
        // Walks back, collects two more rocks and opens briefly. It then grabs the grid piece and
        // drags it to 300,450 before the row is finished.
        Play("2.3 Horizontal=-1", "1", "0.1 Mouse0", "2.5", "0.1 Mouse0", "0.02 E", "0.02 Mouse0 " + GridTopLeft, "0.5 Mouse0 300,450", "0.1 300,450");
        Assert.Equal(3, Object.FindObjectsOfType<InventoryRockSelection>().Length);
        Play("0.1 E", "0.05", "0.5 E");
        // Sorting by fuel fixes the order: the two ground rocks first, then the 8-fuel tree rock.
        Assert.Equal(new[] { ("GroundResource", 4), ("GroundResource", 4), ("TreeResource", 8) },
            Object.FindObjectsOfType<InventoryRockSelection>().Select(p => (p.type, p.fuel)).OrderBy(p => p.fuel));
    }

    [Fact]
    public void A_tall_piece_keeps_its_shape_at_a_low_frame_rate() {
        WalkTo(3);
        // Spawner 3 holds the 16-fuel quadruple cluster.
        Play("0.1 Mouse0", "0.02 E");
        // Two 0.05-second frames match the low frame rate in the test name.
        Host.Frame(0.05f);
        Host.Frame(0.05f);
        Transform piece = Object.FindObjectsOfType<InventoryRockSelection>()[0].transform;
        // The four cubes must form a 2 by 2 square. Rounding to two places hides float noise.
        Assert.Equal(new[] { (0.0, 0.0), (1, 0), (0, -1), (1, -1) }, piece.Cast<Transform>().Select(c => (Math.Round(c.localPosition.x, 2), Math.Round(c.localPosition.y, 2))));
    }

    [Fact]
    public void A_piece_dropped_on_the_grid_fuels_the_pack_and_taking_it_out_unfuels_it() {
        Play("0.5", "0.1 Mouse0", "0.5 E");
        Drag(FirstPiece, GridTopLeft);
        // One 4-fuel rock on the grid gives 4 seconds of fuel and a strength of 0.015.
        Assert.Equal((4f, 0.015f), (Jet.fuelTime, Jet.packStrength));
        Assert.Equal("GridSpace", Object.FindObjectsOfType<InventoryRockSelection>()[0].transform.parent.tag);
        Drag(GridTopLeft, FirstPiece);
        Assert.Equal((0f, 0f), (Jet.fuelTime, Jet.packStrength));
        // Clicking Mouse1 while holding a piece turns it 90 degrees about z.
        Play("0.05 Mouse0 Mouse1");
        Near(90, Object.FindObjectsOfType<InventoryRockSelection>()[0].transform.localEulerAngles.z);
    }

    [Fact]
    public void A_piece_partly_off_the_grid_stays_out_and_the_rock_with_least_fuel_burns_first() {
        Play("0.5", "0.1 Mouse0");
        WalkTo(1);
        Play("0.1 Mouse0", "0.5 E");
        // The bottom-right corner leaves the two-cube piece hanging off the grid, so it adds
        // nothing.
        Drag(SecondPiece, GridBottomRight);
        Assert.Empty(Jet.currentResources);
        Drag(GridBottomRight, GridTopLeft);
        Drag(FirstPiece, GridBottomRight);
        Play("0.1 E", "0.1 Space");
        // A tenth of a second of thrust burns the 4-fuel rock down to 3 and leaves the 8-fuel rock
        // whole.
        Assert.Equal(new[] { 8, 3 }, Jet.currentResourceAmounts);
    }

    /// <summary>
    /// Walks to a spawner, collects, opens the inventory, drops the first piece on the grid's
    /// top-left corner and closes.
    /// </summary>
    static void PlaceFirstRock(int spawner) {
        WalkTo(spawner);
        Play("0.1 Mouse0", "0.5 E");
        Drag(FirstPiece, GridTopLeft);
        Play("0.1 E");
    }

    [Fact]
    public void Space_lifts_at_pack_strength_burning_a_unit_a_second_until_the_empty_rock_leaves() {
        PlaceFirstRock(0);
        // Keeps the first cube's renderer so its shading and removal can be checked.
        MeshRenderer cube = Jet.currentResources[0].transform.Cast<Transform>().First().GetComponent<MeshRenderer>();
        float shade = cube.material.color.r;
        Play("1 Space");
        Assert.True(Scene.player.transform.position.y > 0.8f);
        Assert.Equal(3, Jet.fuelTime);
        // One second burns one unit, darkening red by 1/16 = 0.0625.
        Near(shade - 0.0625f, cube.material.color.r);
        Play("3 Space");
        Assert.Empty(Jet.currentResources);
        Assert.Equal((0f, 0f), (Jet.fuelTime, Jet.packStrength));
        // Relies on a destroyed object testing false, as in Unity.
        Assert.False(cube);
    }

    [Fact]
    public void Holding_space_past_an_empty_pack_ends_the_burning_quietly() {
        PlaceFirstRock(0);
        StringWriter console = new StringWriter();
        // Captures console output while space is held for 5 seconds, against only 4 seconds of
        // fuel.
        Console.SetOut(console);
        Play("5 Space");
        // Restores a flushing standard output so later tests still print.
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.DoesNotContain("Exception", console.ToString());
    }

    [Fact]
    public void Taking_a_rock_out_keeps_the_pack_amounts_in_step_with_the_rocks() {
        Play("0.1");
        // Builds three rock selectors with fuels 5, 3 and 5 and adds them to the pack directly,
        // without using the grid.
        GameObject[] rocks = new[] { 5, 3, 5 }.Select(fuel => {
            GameObject rock = (GameObject)Object.Instantiate(Bag.rockSelector, Vector3.zero, Quaternion.identity);
            (rock.GetComponent<InventoryRockSelection>().fuel, rock.GetComponent<InventoryRockSelection>().type) = (fuel, "GroundResource");
            Jet.GainResource(rock);
            return rock;
        }).ToArray();
        // With two rocks of fuel 5, the amount alone does not show which rock to take out. Both
        // lists must still end as the first two rocks and [5, 3].
        Jet.RemoveResource(rocks[2]);
        Assert.Equal(rocks.Take(2), Jet.currentResources);
        Assert.Equal(new[] { 5, 3 }, Jet.currentResourceAmounts);
    }

    [Fact]
    public void Exhaust_puffs_sink_grow_fade_and_go() {
        PlaceFirstRock(0);
        Play("0.3 Space");
        ExhaustController[] puffs = Object.FindObjectsOfType<ExhaustController>();
        Assert.NotEmpty(puffs);
        Transform nozzle = Object.FindObjectsOfType<ExhaustSpawner>()[0].transform;
        // After 0.3 seconds of thrust, each puff must be below the nozzle, larger than scale 1 and
        // partly transparent.
        Assert.All(puffs, p => Assert.True(p.transform.position.y < nozzle.position.y && p.transform.localScale.x > 1
            && p.GetComponent<MeshRenderer>().material.color.a < 1));
        // One more second is enough for every puff to be gone.
        Play("1");
        Assert.Empty(Object.FindObjectsOfType<ExhaustController>());
    }

    [Fact]
    public void Landing_hard_kills_and_builds_the_level_again() {
        PlaceFirstRock(1);
        // Six seconds of thrust from one 4-fuel rock, then 5 seconds of falling, make a hard
        // landing.
        Play("6 Space", "5");
        GameObject fallen = Scene.player;
        Assert.Equal("You fell to death", Scene.texts.Single(t => t.enabled).text);
        // Two seconds after the message, a new player object must replace the fallen one.
        Play("2");
        Assert.NotSame(fallen, Scene.player);
    }

    [Fact]
    public void Poison_gas_spins_the_player_kills_and_builds_the_level_again() {
        // Walking left for 2 seconds leads into the gas.
        Play("2 Horizontal=-1");
        GameObject poisoned = Scene.player;
        Play("3");
        // The gas leaves the player tilted about x.
        Assert.NotEqual(0, poisoned.transform.eulerAngles.x);
        Assert.Equal("You died of poison gas", Scene.texts.Single(t => t.enabled).text);
        Play("2");
        Assert.NotSame(poisoned, Scene.player);
    }

    [Fact]
    public void Climbing_brings_out_the_stars_then_space_ends_the_run() {
        SkyboxController sky = Object.FindObjectsOfType<SkyboxController>()[0];
        // The 16-fuel rock is enough fuel to climb high.
        PlaceFirstRock(3);
        Play("1 Space");
        Assert.All(sky.stars, s => Assert.True(s.activeSelf));
        // A dot product above 0.99 keeps the sky's forward within about 8 degrees of the direction
        // to the player.
        Assert.True(Vector3Dot(sky.transform.forward, (Scene.player.transform.position - sky.transform.position).normalized) > 0.99f);
        Play("14 Space", "3");
        // Once space is reached, gravity is off and only the success text shows.
        Assert.False(Scene.player.GetComponent<Rigidbody>().useGravity);
        Assert.Equal(new[] { "You reached space" }, Scene.texts.Where(t => t.enabled).Select(t => t.text));
        GameObject astronaut = Scene.player;
        Play("3");
        Assert.NotSame(astronaut, Scene.player);
    }

    [Fact]
    public void Clouds_circle_at_their_height() {
        Transform cloud = Object.FindObjectsOfType<CloudMovement>()[0].transform;
        Vector3 start = cloud.position;
        Play("1");
        Assert.NotEqual(start, cloud.position);
        // The squared distance from the vertical axis and the height stay fixed, so the cloud
        // moves on a horizontal circle.
        Near(start.x * start.x + start.z * start.z, cloud.position.x * cloud.position.x + cloud.position.z * cloud.position.z);
        Near(start.y, cloud.position.y);
    }

    [Fact]
    public void The_cursor_object_follows_the_mouse() {
        Play("0.1 500,400");
        // Projects the cursor object back to the screen, and it must land on the pixel the mouse
        // was sent to.
        Vector3 cursor = Camera.main.WorldToScreenPoint(Object.FindObjectsOfType<FollowMoues>()[0].transform.position);
        Assert.Equal((500, 400), ((int)Math.Round(cursor.x), (int)Math.Round(cursor.y)));
    }

    [Fact]
    public void The_player_wears_one_of_its_skins() {
        Play("0.1");
        // The skin colour must be one of the entries in the component's list.
        Assert.Contains(Scene.player.GetComponent<MeshRenderer>().material.color, Scene.player.GetComponent<SkinColors>().skins);
    }

    [Fact]
    public void Start_screen_objects_go_once_they_leave_the_view() {
        Play("0.1");
        Assert.NotEmpty(Object.FindObjectsOfType<StartScreen>());
        // Turning for a second moves the start-screen objects out of view, and they are then
        // removed.
        Play("1 Mouse_X=1");
        Assert.Empty(Object.FindObjectsOfType<StartScreen>());
    }
}
