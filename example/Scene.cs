/*
 * Builds the whole level in code each time level 0 loads, and keeps the player and three texts in
 * static fields for Program. Obj makes every object and adds a MeshRenderer only when given a
 * colour; Words makes Text objects that start hidden. Order matters: prefabs, texts and the
 * jetpack exist before the scripts that take them. All wiring is direct assignment, done before
 * the next Host frame sends Start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code as Unity would load it: every script on its object, wired as the
/// inspector would wire it. Prefabs sit under an inactive object, out of play.
/// </summary>
public static class Scene {
    /// <summary>
    /// Replaced by each Build. After a reload the old player tests false, because Host.Load marks
    /// it destroyed.
    /// </summary>
    public static GameObject player;
    /// <summary>
    /// Index 0 is the end text shared by the jetpack and the poison gas; 1 and 2 are the sky's text
    /// and subtext.
    /// </summary>
    public static Text[] texts;

    // Assets, read once and kept across level loads as Unity keeps them.
    static readonly TextAsset[] shapes = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Shapes"), "*.txt").OrderBy(f => f)
        .Select(f => new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();

    public static void Build() {
        // Shape assets are picked by file-name prefix from the sorted list, and a prefix with no
        // file gives an empty array. The Shapes folder is read before Scene's fields are first
        // used, and Directory.GetFiles throws if it is missing.
        TextAsset[] Pool(string kind) => shapes.Where(s => s.name.StartsWith(kind)).ToArray();

        GameObject prefabs = Obj("Prefabs", Vector3.zero);
        // This holder is inactive, so FindObjectsOfType skips everything under it: prefab scripts
        // get no Start or Update, and prefab colliders take no part in physics. Instantiate copies
        // have no parent and are active.
        prefabs.SetActive(false);
        GameObject cube = Obj("RockCube", Vector3.zero, prefabs, color: new Color(1, 1, 1, 1));
        cube.AddComponent<RockChunkHandler>().rayDist = 0.5f;
        GameObject cluster = Obj("RockCluster", Vector3.zero, prefabs);
        ResourceController resource = cluster.AddComponent<ResourceController>();
        resource.range = 64;
        resource.myCol = new Color(1, 0.9f, 0.8f, 1);
        GameObject piece = Obj("RockPiece", Vector3.zero, prefabs, "RockSelector");
        piece.AddComponent<InventoryRockSelection>().myCol = new Color(1, 0.9f, 0.8f, 1);
        GameObject puff = Obj("ExhaustPuff", Vector3.zero, prefabs, color: new Color(0.8f, 0.8f, 0.8f, 1));
        ExhaustController exhaust = puff.AddComponent<ExhaustController>();
        exhaust.mSpeed = 1;
        exhaust.alphaRate = 0.05f;
        exhaust.growRate = 0.06f;

        // These are made before the player, the gas and the sky, which take these texts; all three
        // start disabled.
        texts = new[] { Words("EndText", ""), Words("SpaceText", "You reached space"), Words("SubText", "The end") };

        // Half a unit up, so the player's default unit box rests on the ground's top at y = 0.
        player = Obj("Player", new Vector3(0, 0.5f, 0), tag: "Player", color: new Color(1, 1, 1, 1));
        Rigidbody body = player.AddComponent<Rigidbody>();
        body.constraints = RigidbodyConstraints.FreezeRotation;
        player.AddComponent<BoxCollider>();
        player.AddComponent<SkinColors>().skins = new[] { new Color(1, 0.8f, 0.6f, 1), new Color(0.6f, 0.4f, 0.3f, 1), new Color(0.3f, 0.2f, 0.1f, 1) };
        PlayerMovement walk = player.AddComponent<PlayerMovement>();
        walk.mSpeed = 0.15f;
        walk.rSpeed = 3;
        JetPackMovement jetPack = player.AddComponent<JetPackMovement>();
        jetPack.gravity = new Vector3(0, -0.5f, 0);
        jetPack.endText = texts[0];
        Inventory inventory = player.AddComponent<Inventory>();
        inventory.inventoryContents = new List<TextAsset>();
        inventory.fuels = new List<int>();
        inventory.gridSpacing = 0.4f;
        inventory.iTotal = 6;
        inventory.rockPrefab = cube;
        inventory.rockSelector = piece;
        // Anchors like this one become the player's children but keep the world position Obj gave
        // them, so from then on they move with the player.
        inventory.inventoryObj = Obj("InventoryShelf", new Vector3(-0.9f, 3.8f, 0), player).transform;
        GameObject nozzle = Obj("Jetpack", new Vector3(0, 0.5f, -0.6f), player);
        ExhaustSpawner spawner = nozzle.AddComponent<ExhaustSpawner>();
        spawner.exhaustObj = puff;
        spawner.spawnRate = 0.1f;
        spawner.myJetPack = jetPack;
        for(int i = 0; i < 9; i++) {
            // A 3x3 grid 0.1 apart: i = 4 is column 1, row 1, at (0.5, 3.1, 0.05). Since they sit
            // under the player, the player's own Rigidbody skips these colliders.
            GameObject slot = Obj("GridSpace", new Vector3(0.4f + i % 3 * 0.1f, 3.2f - i / 3 * 0.1f, 0.05f), player, "GridSpace", new Color(0.3f, 0.3f, 0.3f, 1));
            slot.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.02f);
        }

        GameObject cam = Obj("Main Camera", new Vector3(0, 2.5f, -5), tag: "MainCamera");
        // Faces the player from 2 up and 5 back, so it looks slightly down along +z.
        cam.transform.rotation = Quaternion.LookRotation(player.transform.position - cam.transform.position);
        cam.AddComponent<Camera>();
        HouseKeeping house = cam.AddComponent<HouseKeeping>();
        house.sShape = Pool("Single");
        house.dShape = Pool("Double");
        house.tShape = Pool("Triple");
        house.qShape = Pool("Quadruple");
        CameraMovement follow = cam.AddComponent<CameraMovement>();
        follow.target = follow.player = player.transform;
        follow.camPosObj = Obj("CameraAnchor", cam.transform.position, player).transform;
        follow.inventoryPos = Obj("InventoryView", new Vector3(0, 3.5f, -1.5f), player).transform;
        follow.jetPack = jetPack;
        follow.mSpeed = 10;
        follow.lSpeed = 10;
        follow.vSpeed = 5;

        // One spawner in each height band, 20 apart, the first within reach of the start.
        for(int band = 0; band < 4; band++) {
            // Band 0 sits at (0, 1, 2) and band 3 at (60, 7, 2); every spawner shares the same
            // prefabs, levels and fuels.
            GenerateRock rocks = Obj("RockSpawner", new Vector3(band * 20, 1 + band * 2, 2)).AddComponent<GenerateRock>();
            rocks.rockPrefab = cube;
            rocks.rockMomma = cluster;
            (rocks.gLevel, rocks.tLevel, rocks.mLevel, rocks.cLevel) = (0, 2, 4, 6);
            (rocks.gFuel, rocks.tFuel, rocks.mFuel, rocks.cFuel) = (4, 8, 12, 16);
            rocks.waitTime = 2;
        }

        // A solid 400 by 400 slab with its top at y = 0, which Rigidbody.Step lifts the player
        // onto.
        Obj("Ground", new Vector3(0, -0.5f, 0), color: new Color(0.2f, 0.6f, 0.2f, 1)).AddComponent<BoxCollider>().size = new Vector3(400, 1, 400);
        GameObject gas = Obj("PoisonGas", new Vector3(-20, 1.5f, 0), color: new Color(0.5f, 0.8f, 0.1f, 0.5f));
        BoxCollider cloudOfGas = gas.AddComponent<BoxCollider>();
        // As a trigger, the player enters it instead of being lifted, and DeathScreen gets
        // OnTriggerEnter on first overlap. The box spans x -24 to -16 and y 0 to 3.
        cloudOfGas.isTrigger = true;
        cloudOfGas.size = new Vector3(8, 3, 8);
        DeathScreen poison = gas.AddComponent<DeathScreen>();
        poison.endText = texts[0];
        poison.rigBod = body;
        poison.jetPack = jetPack;

        SkyboxController sky = Obj("Sky", new Vector3(0, -40, 0)).AddComponent<SkyboxController>();
        sky.mLight = Obj("Light", new Vector3(0, 20, 0)).transform;
        sky.target = player.transform;
        sky.lSpeed = 2;
        sky.stars = new[] { -30, 0, 30 }.Select(x => Obj("Star", new Vector3(x, 120, 40), color: new Color(1, 1, 0.8f, 1))).ToArray();
        Array.ForEach(sky.stars, s => s.SetActive(false));
        sky.endText = texts[1];
        sky.endSubText = texts[2];
        sky.rigBod = body;
        sky.jetPack = jetPack;

        CloudMovement cloud = Obj("Cloud", new Vector3(10, 8, 10), color: new Color(1, 1, 1, 1)).AddComponent<CloudMovement>();
        cloud.rSpeed = 10;
        cloud.target = player.transform;
        Obj("Cursor", new Vector3(0, 1, 5), color: new Color(1, 0, 0, 1)).AddComponent<FollowMoues>();
        Obj("Title", new Vector3(0, 2, 6), color: new Color(0, 0, 1, 1)).AddComponent<StartScreen>();
    }

    /// <summary>
    /// Position is set before parent, so it stays a world position. Only coloured objects get a
    /// MeshRenderer, and only those show in Look.
    /// </summary>
    static GameObject Obj(string name, Vector3 position, GameObject parent = null, string tag = "Untagged", Color? color = null) {
        GameObject g = new GameObject(name) { tag = tag };
        g.transform.position = position;
        g.transform.parent = parent?.transform;
        if(color.HasValue) {
            g.AddComponent<MeshRenderer>().material.color = color.Value;
        }
        return g;
    }

    static Text Words(string name, string words) {
        Text text = new GameObject(name).AddComponent<Text>();
        text.text = words;
        text.enabled = false;
        return text;
    }
}
