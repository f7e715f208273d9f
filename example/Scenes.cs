/*
 * The engine's part that the scenes and prefabs play in Unity: builds each scene's objects in code,
 * sets the scripts' fields and the clips' animation events. Art is a blank placeholder: plain
 * objects with a SpriteRenderer, and a box collider where the code clicks or aims.
 * Scenes: 0 main menu, 1 level select, 2 to 16 the levels (one layout shared by all).
 */
using System.Collections.Generic;
using Assets.Scripts.Logic;
using Managers.Audio;
using UnityEngine;

/// <summary>
/// Build is the one entry point that Host calls for each scene load, with the scene index. The
/// shared gui field is set at the top of Build and read by Menu, Hud and Popups, so those helpers
/// must only run from inside Build, after it is set.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Host.Begin receives this count, and Application.levelCount returns it. Indices 0 and 1 go to
    /// the two menus, and every index from 2 up to 16 goes to Level.
    /// </summary>
    public const int Count = 17;
    /// <summary>
    /// BuildAudio registers one half-second silent clip under each of these names. Build hands the
    /// same strings to the SoundManager fields, so a name added here needs a matching assignment
    /// there.
    /// </summary>
    public static readonly string[] Effects = { "ButtonOn", "ButtonOff", "BeamOn", "BeamOff", "Bonus", "LiftUp", "LiftDown", "BlockOn", "BlockOff", "Fall", "FootStep", "Loose" };
    /// <summary>
    /// CellWidth is both the horizontal step between cells and the x scale of each tile.
    /// FloorHeight is the vertical step between floors in FloorY.
    /// </summary>
    const float CellWidth = 0.94f, FloorHeight = 1.65f;
    /// <summary>
    /// This is the x offset for everything on the GUI layer. It is zero in scenes 0 and 1 and 50 in
    /// levels, and the GuiCamera is placed at the same x. At x 50 the GUI is far outside the main
    /// camera's view, which reaches about 6.67 units either side of x 0.
    /// </summary>
    static Vector3 gui;

    /// <summary>
    /// The parent is set before localPosition because setting the parent keeps the world position.
    /// The local position written afterwards is what counts, and with a null parent it is also the
    /// world position.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// An object made with active false is still built. Host only wakes objects that are active in
    /// the hierarchy once the scene is built, so its scripts stay asleep until something shows it.
    /// </summary>
    static GameObject Sprite(string name, Transform parent, float x, float y, float z = 0, bool active = true)
    {
        var go = Make(name, parent, x, y, z);
        go.AddComponent<SpriteRenderer>();
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The BoxCollider is what makes the object clickable, since Physics.Raycast only tests
    /// BoxColliders. Its unit box is scaled by the object's scale. The method returns the script
    /// component T, not the GameObject.
    /// </summary>
    static T Button<T>(string name, Transform parent, float x, float y, float z = 0) where T : Component
    {
        var go = Sprite(name, parent, x, y, z);
        go.AddComponent<BoxCollider>();
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Events are passed as flat pairs of time then function name. For example, Clip("MenuEnd",
    /// 0.3f, 0.3f, "DestroyPopup") gives one event at 0.3 s that sends DestroyPopup. Times must be
    /// written as float literals such as 1f, because unboxing a boxed int as float throws. An odd
    /// count of arguments runs past the end of the array.
    /// </summary>
    static AnimationClip Clip(string name, float length, params object[] events)
    {
        var clip = new AnimationClip { name = name, length = length };
        for (int i = 0; i < events.Length; i += 2)
            clip.AddEvent(new AnimationEvent { time = (float)events[i], functionName = (string)events[i + 1] });
        return clip;
    }

    /// <summary>
    /// The clips become the Animator's states under their own names, which Animator.Play looks up
    /// by name hash.
    /// </summary>
    static Animator Animate(GameObject go, params AnimationClip[] clips)
    {
        var animator = go.AddComponent<Animator>();
        animator.Clips.AddRange(clips);
        return animator;
    }

    /// <summary>
    /// The clip is registered under its own name. The first clip added to an Animation also becomes
    /// its default for Play().
    /// </summary>
    static Animation Legacy(GameObject go, AnimationClip clip)
    {
        var animation = go.AddComponent<Animation>();
        animation.AddClip(clip, clip.name);
        return animation;
    }

    /// <summary>
    /// This makes a silent mono clip at 44100 Hz. For example, 0.5 s gives 22050 samples, which
    /// AudioClip.length turns back into 0.5.
    /// </summary>
    static AudioClip Sound(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    public static void Build(int level)
    {
        // The offset must be set first, because the menu, HUD and popups built below all read it.
        gui = level < 2 ? Vector3.zero : new Vector3(50, 0, 0);
        // The audio database and AudioManager are created only while building scene 0.
        if (level == 0) BuildAudio();
        // A new SoundManager is built for every scene. Its fields are the effect names from
        // Effects, and the FootStep name goes into the field spelled FootSpet.
        var sounds = new GameObject("SoundManager").AddComponent<SoundManager>();
        sounds.ButtonOn = "ButtonOn"; sounds.ButtonOff = "ButtonOff"; sounds.BeamOn = "BeamOn"; sounds.BeamOff = "BeamOff";
        sounds.Bonus = "Bonus"; sounds.LiftUp = "LiftUp"; sounds.LiftDown = "LiftDown"; sounds.BlockOn = "BlockOn";
        sounds.BlockOff = "BlockOff"; sounds.Fall = "Fall"; sounds.FootSpet = "FootStep"; sounds.Loose = "Loose";

        var main = Make("MainCamera", null, 0, 0, -10);
        main.AddComponent<Camera>();
        // Blur stays disabled on the two menu scenes and is enabled in levels with size 2. The
        // same component is handed to GameManager as BlurCamera.
        var blur = main.AddComponent<Blur>();
        blur.enabled = level >= 2;
        blur.blurSize = 2;
        // The GUI camera sits at the same x as the GUI objects, so WorldToScreenPoint on it lands
        // a GUI object on screen. Game's click command tries this camera first.
        var guiCamera = Make("GuiCamera", null, gui.x, 0, -10);
        guiCamera.AddComponent<GUICamera>();
        // InputSystem lives on the main camera, and its GuiCamera is the Camera component of the
        // GUI camera object.
        main.AddComponent<InputSystem>().GuiCamera = guiCamera.AddComponent<Camera>();

        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.BlurCamera = blur;
        // The pause menu is rebuilt as a kept-aside prefab in every scene, including the menus,
        // and stored on GameManager.
        manager.GMenu = Menu();
        if (level == 0) MainMenu();
        else if (level == 1) LevelSelect();
        else Level(manager, level);
    }

    static void BuildAudio()
    {
        // A new database is created only when FindAudioDatabase returns none.
        var db = AudioDatabase.FindAudioDatabase();
        if (db == null)
        {
            db = ScriptableObject.CreateInstance<AudioDatabase>();
            foreach (var effect in Effects) db.AddSound(effect, Sound(effect, 0.5f));
            foreach (var name in new[] { "MainMenu", "MainTheme" })
            {
                db.AddPlaylist(name);
                // The playlist just added is fetched again by name so that its two items can be
                // attached.
                var playlist = db.Playlists.Find(p => p.Name == name);
                // Track i lasts 3 + i seconds, so MainMenu1 is 4 s and MainMenu2 is 5 s.
                for (int i = 1; i <= 2; i++) db.AddPlaylistItem(playlist, name + i, Sound(name + i, 3 + i));
            }
            db.AddEnvironmentSound("Wind", Sound("Wind", 2));
        }
        // The AudioManager's Db comes from a second lookup, made after the database may have just
        // been created above.
        new GameObject("AudioManager").AddComponent<AudioManager>().Db = AudioDatabase.FindAudioDatabase();
    }

    static GameMenu Menu()
    {
        // The menu is centred on the GUI camera at z -3, in front of the popups at z -2 and the
        // choose popup at z -1.
        var root = Make("GameMenu", null, gui.x, 0, -3);
        var menu = root.AddComponent<GameMenu>();
        // The end clip's single event at its last instant, 0.3 s, sends DestroyPopup.
        menu.EndAnimation = Clip("MenuEnd", 0.3f, 0.3f, "DestroyPopup");
        Legacy(root, menu.EndAnimation);
        menu.ResumeButton = Button<GuiButton>("Resume", root.transform, 0, 1.5f);
        menu.SettingsButton = Button<GuiButton>("MenuSettings", root.transform, 0, 0);
        menu.ExitButton = Button<GuiButton>("Exit", root.transform, 0, -1.5f);
        // Each on/off pair shares one position, so only one of the two should be visible at a
        // time.
        menu.SoundFxOn = Button<GuiButton>("SoundFxOn", root.transform, -1.5f, 0.8f);
        menu.SoundFxOff = Button<GuiButton>("SoundFxOff", root.transform, -1.5f, 0.8f);
        menu.MusicOn = Button<GuiButton>("MusicOn", root.transform, 1.5f, 0.8f);
        menu.MusicOff = Button<GuiButton>("MusicOff", root.transform, 1.5f, 0.8f);
        menu.Back = Button<GuiButton>("Back", root.transform, 0, -0.8f);
        // The five settings buttons start hidden, leaving only Resume, Settings and Exit in view.
        foreach (var hidden in new[] { menu.SoundFxOn, menu.SoundFxOff, menu.MusicOn, menu.MusicOff, menu.Back }) hidden.gameObject.SetActive(false);
        // KeepAside takes the whole tree out of Live, so none of it is woken at load. It only
        // exists to be copied by Instantiate.
        Host.KeepAside(root);
        return menu;
    }

    static void MainMenu()
    {
        var social = new GameObject("SocialButtons").AddComponent<SocialButtons>();
        social.SettingButton = Button<GuiButton>("Settings", null, -5, -4);
        // Credits is at z -2, nearer the camera than the other buttons.
        social.CreditsButton = Button<GuiButton>("Credits", null, 5, -4, -2);
        social.Credits = Sprite("CreditsPanel", null, 0, 0, -1, false);
        Legacy(social.Credits, Clip("CreditsShow", 0.5f));
        social.LockScreen = Sprite("LockScreen", null, 0, 0, -0.5f, false);
        // When shown, the lock screen's 14 by 10 box covers the whole main camera view. Its front
        // face at z -1 is 9 units from the camera at z -10, against 9.5 units for Play and
        // Settings at z 0, so the raycast hits it first. Credits, with its front at z -2.5, still
        // wins.
        social.LockScreen.AddComponent<BoxCollider>().size = new Vector3(14, 10, 1);
        Button<LevelLoadButton>("Play", null, 0, -1).LevelNumber = 0;
        new GameObject("Leap").AddComponent<SimpleController>();
    }

    static void LevelSelect()
    {
        var selection = new GameObject("LevelSelection").AddComponent<LevelSelection>();
        selection.TotalStars = Make("TotalStars", null, 0, 4).AddComponent<TextMesh>();
        selection.ArrowNext = Button<GuiButton>("ArrowNext", null, 6, -4, -1);
        selection.ArrowBack = Button<GuiButton>("ArrowBack", null, -6, -4, -1);
        // Page2 sits 10 units right, beyond the main camera's half-width of about 6.67, so only
        // one page is in view at a time.
        selection.Parts = new[] { Make("Page1", null, 0, 0).transform, Make("Page2", null, 10, 0).transform };
        for (int n = 1; n <= 15; n++)
        {
            // Each page holds 8 buttons in a 4 by 2 grid. For example, level 10 gives i = 1 on
            // page index 1, at local x -1.5 and y 1.5. Page 2 gets levels 9 to 15, seven buttons
            // in all.
            int i = (n - 1) % 8;
            var button = Button<LevelLoadButton>("Level" + n, selection.Parts[(n - 1) / 8], -4.5f + 3 * (i % 4), 1.5f - 3 * (i / 4));
            var t = button.transform;
            button.LevelNumber = n;
            // The text is 0.1 nearer the camera and the backgrounds 0.1 behind. The backgrounds,
            // stars, fizz and loading sprites all start hidden.
            button.Text = Make("Text", t, 0, 0, -0.1f).AddComponent<TextMesh>();
            button.NormalBack = Sprite("NormalBack", t, 0, 0, 0.1f, false);
            button.BlockedBack = Sprite("BlockedBack", t, 0, 0, 0.1f, false);
            button.FirstStar = Sprite("Star1", t, -0.5f, -0.8f, 0, false);
            button.SecondStar = Sprite("Star2", t, 0, -0.8f, 0, false);
            button.ThirdStar = Sprite("Star3", t, 0.5f, -0.8f, 0, false);
            button.StarFizzOne = Sprite("Fizz1", t, -0.5f, -0.8f, -0.1f, false);
            button.StarFizzTwo = Sprite("Fizz2", t, 0, -0.8f, -0.1f, false);
            button.StarFizzThree = Sprite("Fizz3", t, 0.5f, -0.8f, -0.1f, false);
            button.Loading = Sprite("Loading", t, 0, 0, -0.2f, false);
        }
    }

    /// <summary>Floor surface height of floor y (0 at the top), as PlayerBehaviour and LiftChanger compute it.</summary>
    static float FloorY(int y)
    {
        // For example, floor 0 gives 2.5595, floor 2 gives -0.7405 and floor 4 gives -4.0405, each
        // floor 1.65 lower than the one above.
        return 3.33f - y * FloorHeight - FloorHeight / 2f + 0.05f + 0.0045f;
    }

    /// <summary>One room, laid out in the Detective's cell numbers d; the Girl's room is its mirror, cell 5 - d.</summary>
    static Room BuildRoom(bool left, out Transform lift)
    {
        var room = Make(left ? "LeftRoom" : "RightRoom", null, 0, 0).AddComponent<Room>();
        string side = left ? "L" : "R";
        // Each room has 5 floors of 6 cells, indexed RoomCells[y].FloorCell[column].
        room.RoomCells = new Room.SerealizedCells[5];
        lift = null;
        for (int y = 0; y < 5; y++)
        {
            room.RoomCells[y] = new Room.SerealizedCells { FloorCell = new Room.Cell[6] };
            for (int d = 0; d < 6; d++)
            {
                // Floors 0 and 1 are empty. On floors 2 to 4, d 0 is the lift shaft: PlaceForLift
                // on floor 2, LiftNotStop on 3 and Lift on 4. Every other cell is Floor.
                var cell = new Room.Cell { TypeCell = y < 2 ? RoomType.None : d > 0 ? RoomType.Floor : y == 2 ? RoomType.PlaceForLift : y == 3 ? RoomType.LiftNotStop : RoomType.Lift };
                // The right room stores d at column 5 - d, so its shaft is in array column 5.
                room.RoomCells[y].FloorCell[left ? d : 5 - d] = cell;
                // The left room steps right from -5.17 and the right room steps left from 5.17.
                // For example, d 5 is at -0.47 on the left and 0.47 on the right.
                float x = left ? -5.17f + CellWidth * d : 5.17f - CellWidth * d;
                // Only Floor and Lift cells get a Root. None, PlaceForLift and LiftNotStop cells
                // keep a null Root, so Above and Hero must only be given Floor or Lift cells.
                if (cell.TypeCell == RoomType.Floor)
                {
                    cell.Root = Sprite("Tile" + side + y + d, room.transform, x, FloorY(y)).transform;
                    cell.Root.localScale = new Vector3(CellWidth, 0.1f, 1);
                }
                if (cell.TypeCell == RoomType.Lift)
                {
                    // Only floor 4 has a Lift cell, so the out value is that single tile. It stays
                    // null only if no Lift cell were laid out.
                    cell.Root = lift = Sprite("Lift" + side, room.transform, x, FloorY(y)).transform;
                    lift.localScale = new Vector3(CellWidth, 0.1f, 1);
                }
            }
        }
        return room;
    }

    static Room.Cell Cell(Room room, bool left, int y, int d)
    {
        // This applies the same mirror as BuildRoom, so callers can give one d for both rooms.
        return room.RoomCells[y].FloorCell[left ? d : 5 - d];
    }

    static Vector3 Above(Room.Cell cell, float height)
    {
        // The result is offset upward by height and moved 1 unit nearer the camera, to z -1.
        return cell.Root.position + new Vector3(0, height, -1);
    }

    static BeamTrap Beam(string name, Room.Cell cell, bool automatic)
    {
        var p = Above(cell, 0.8f);
        var beam = Button<BeamTrap>(name, null, p.x, p.y, p.z);
        // The unit collider scaled to 0.3 by 1.5 gives a thin, tall clickable bar centred 0.8
        // above the cell.
        beam.transform.localScale = new Vector3(0.3f, 1.5f, 1);
        beam.IsActive = true;
        beam.IsAutomatic = automatic;
        beam.TimeDelay = 2;
        beam.TurnOnAnim = "BeamOn";
        beam.TurnOffAnim = "BeamOff";
        // BeamOn's event fires at its end, 0.3 s, while BeamOff's event fires at time 0. Turning
        // off therefore takes effect at once, and turning on only when the clip finishes.
        Animate(beam.gameObject, Clip("BeamOn", 0.3f, 0.3f, "SetActive"), Clip("BeamOff", 0.3f, 0f, "SetInactive"));
        // The beam is registered as the cell's Trap.
        cell.Trap = beam.transform;
        return beam;
    }

    /// <summary>
    /// The links come as pairs of component and bool. Each pair appends the component's transform
    /// to OnSwitch and the bool to SwitchState, keeping the two lists index-aligned. The bool must
    /// be a real bool, or the cast throws.
    /// </summary>
    static GameButton FloorButton(string name, Room.Cell cell, bool automatic, params object[] links)
    {
        var p = Above(cell, 0.1f);
        // This is a plain Sprite with no collider, so the floor button cannot be clicked; only the
        // beams, walls and GUI buttons can.
        var button = Sprite(name, null, p.x, p.y, p.z).AddComponent<GameButton>();
        button.IsOn = false;
        button.IsAutomatic = automatic;
        button.TimeDelay = 20;
        button.OnAnimation = "ButtonDown";
        button.OffAnimation = "ButtonUp";
        for (int i = 0; i < links.Length; i += 2)
        {
            button.OnSwitch.Add(((Component)links[i]).transform);
            button.SwitchState.Add((bool)links[i + 1]);
        }
        Animate(button.gameObject, Clip("ButtonDown", 0.2f, 0.2f, "SetActive"), Clip("ButtonUp", 0.2f, 0.2f, "SetInactive"));
        cell.Trap = button.transform;
        return button;
    }

    static Transform Collectable<T>(string name, Room.Cell cell) where T : Component
    {
        var p = Above(cell, 0.6f);
        var item = Sprite(name, null, p.x, p.y, p.z).AddComponent<T>();
        // Pills are stored in the cell's Star slot too. That slot is separate from Trap, so a cell
        // can hold both.
        cell.Star = item.transform;
        return item.transform;
    }

    static PlayerBehaviour Hero(string name, Room room, bool left)
    {
        // Both heroes start on floor 4 at d 1, a Floor cell.
        var start = Cell(room, left, 4, 1);
        // The hero stands 0.3 left of the tile centre and 0.1 above it, at z -0.5.
        var go = Make(name, null, start.Root.position.x - 0.3f, start.Root.position.y + 0.1f, -0.5f);
        var hero = go.AddComponent<PlayerBehaviour>();
        // The walking direction is +1 in the left room and -1 in the mirrored right room.
        hero.PositiveDirection = left ? 1 : -1;
        hero.MyRoom = room;
        // x is the array column of d 1, which is 1 on the left and 5 - 1 = 4 on the right.
        hero.x = left ? 1 : 4;
        hero.y = 4;
        hero.PlayerSprite = Sprite(name + "Sprite", go.transform, 0, 0.5f).transform;
        hero.PlayerSprite.localScale = new Vector3(0.6f, 1, 1);
        hero.Shadow = Sprite(name + "Shadow", go.transform, 0, 0).transform;
        hero.LiftEasyType = hero.LiftDownEasyType = hero.FallEaseType = iTween.EaseType.easeInOutQuad;
        hero.LiftSpeed = 1;
        hero.FallTime = 1;
        hero.AnimSpeed = 1;
        hero.Anim2XSpeed = 2;
        hero.ShadowOffset = 0.1f;
        // Each walk clip sends SetUpdatePos halfway through, at 0.25 s, and OnMoveAnimationEnd at
        // its end. StartFall has no events.
        Animate(go, Clip("WalkRight", 0.5f, 0.25f, "SetUpdatePos", 0.5f, "OnMoveAnimationEnd"),
            Clip("WalkLeft", 0.5f, 0.25f, "SetUpdatePos", 0.5f, "OnMoveAnimationEnd"),
            Clip("Catched", 1, 1f, "SayLoose"), Clip("Win", 1, 1f, "OnWin"),
            Clip("StartFall", 0.5f), Clip("EndFall", 0.3f, 0.3f, "OnFallEnd"));
        return hero;
    }

    static void Level(GameManager manager, int level)
    {
        foreach (bool left in new[] { true, false })
        {
            Transform lift;
            var room = BuildRoom(left, out lift);
            string side = left ? "L" : "R";
            var b1 = Beam("Beam" + side, Cell(room, left, 4, 4), false);
            // The wall stands 0.8 above floor 2, d 2, like the beams, and takes that cell's Trap
            // slot.
            var wall = Button<BlockTrap>("Wall" + side, null, Above(Cell(room, left, 2, 2), 0.8f).x, Above(Cell(room, left, 2, 2), 0.8f).y, -1);
            wall.transform.localScale = new Vector3(0.3f, 1.5f, 1);
            wall.TurnOnAnim = "WallClose";
            wall.TurnOffAnim = "WallOpen";
            // The opposite of the beam: closing takes effect at time 0, and opening only at the
            // end of its 0.3 s clip.
            Animate(wall.gameObject, Clip("WallClose", 0.3f, 0f, "SetActive"), Clip("WallOpen", 0.3f, 0.3f, "SetInactive"));
            Cell(room, left, 2, 2).Trap = wall.transform;
            var autoBeam = Beam("AutoBeam" + side, Cell(room, left, 2, 3), true);
            // For example, ButtonL gives OnSwitch [BeamL, WallL] and SwitchState [false, false].
            FloorButton("Button" + side, Cell(room, left, 4, 3), false, b1, false, wall, false);
            // The auto button is on floor 4, d 5, the same cell as the left room's Pill.
            FloorButton("AutoButton" + side, Cell(room, left, 4, 5), true, autoBeam, false);
            var changerCell = Cell(room, left, 2, 1);
            var changer = Sprite("LiftChanger" + side, null, changerCell.Root.position.x, changerCell.Root.position.y, -0.5f).AddComponent<LiftChanger>();
            changer.IsLeftRoom = left;
            changer.LiftsToMove.Add(lift);
            // This is the array position of the room's Lift cell: column 0 on the left, column 5
            // on the right, floor 4.
            changer.LiftsCoords.Add(new Vector2(left ? 0 : 5, 4));
            changerCell.LiftBack = changer.transform;
            if (left)
            {
                Collectable<Star>("Star1", Cell(room, left, 4, 2));
                Collectable<Star>("Star3", Cell(room, left, 2, 4));
                var pill = Collectable<Pill>("Pill", Cell(room, left, 4, 5)).GetComponent<Pill>();
                pill.To = new Color(1, 1, 1, 0);
                pill.From = Color.white;
            }
            else Collectable<Star>("Star2", Cell(room, left, 2, 1));
            // The robot's x and y are written as raw values and are not mirrored. In the right
            // room, column 2 is d 3.
            var robot = Make("Robot" + side, null, 0, 0, -0.5f).AddComponent<RobotBehaviour>();
            robot.x = 2;
            robot.y = 3;
            robot.MyRoom = room;
            robot.RobotSprite = Sprite("Robot" + side + "Sprite", robot.transform, 0, 0.4f).transform;
            Animate(robot.gameObject, Clip("MoveLeft", 0.8f, 0.8f, "OnMoveEnd"), Clip("MoveRight", 0.8f, 0.8f, "OnMoveEnd"),
                Clip("TurnToLeft", 0.5f, 0.5f, "OnTurnEnd"), Clip("TurnToRight", 0.5f, 0.5f, "OnTurnEnd"));
            Hero(left ? "Detective" : "Girl", room, left);
        }
        // This runs after both rooms are built, so it reaches all three stars. FindObjectsOfType
        // only finds active objects, and the stars are built active.
        foreach (var star in Object.FindObjectsOfType<Star>()) star.Time = 1;

        manager.WinFloor = 2;
        manager.WinCell = 5;
        manager.StarFlyPos = Make("StarFlyPos", null, 0, 4.5f).transform;
        // The door sits 0.8 above floor 2's surface, at y 0.0595, behind the level at z 0.5.
        // Animate returns the Animator that becomes EndDoor.
        manager.EndDoor = Animate(Sprite("EndDoor", null, 0, FloorY(2) + 0.8f, 0.5f), Clip("OpenDoor", 0.5f));
        var cooldown = Make("Cooldown", null, 0, 0, -1.5f);
        manager.CooldownObject = cooldown.AddComponent<CooldownTimer>();
        manager.CooldownObject.Arrow = Sprite("CooldownArrow", cooldown.transform, 0, 0, -0.1f).transform;
        // The cooldown object and its arrow are kept aside as a prefab.
        Host.KeepAside(cooldown);

        var ambient = Make("Ambient", null, 0, -1).AddComponent<EnvironmentAudioObject>();
        ambient.SoundName = "Wind";
        ambient.Distance = 6;
        var debug = Make("DebugHelper", null, 0, 0).AddComponent<DebugHelper>();
        Make("left", debug.transform, 0, 4.155f);
        Make("right", debug.transform, 0, 4.155f);
        new GameObject("BuildHelper").AddComponent<BuildHelper>().Draw(true, new List<bool> { true, false },
            new List<Vector3> { new Vector3(-2, 0, 0), new Vector3(2, 0, 0) });

        // The HUD and popups come after the rooms, and the tutorial is built only in scene 2, the
        // first level.
        Hud(manager);
        Popups(manager, level);
        if (level == 2) Tutorial();
    }

    static void Hud(GameManager manager)
    {
        // The HUD is centred on the GUI camera, with replay and menu buttons in the top corners.
        var hud = Make("HUD", null, gui.x, 0).AddComponent<HUDScren>();
        var t = hud.transform;
        hud.ReplayButton = Button<GuiButton>("Replay", t, -5.5f, 4.2f);
        hud.MenuButton = Button<GuiButton>("Menu", t, 5.5f, 4.2f);
        // The three loss markers start hidden.
        hud.FirstLoose = Sprite("Loss1", t, -1, 4.2f, 0, false);
        hud.SecondLoose = Sprite("Loss2", t, 0, 4.2f, 0, false);
        hud.ThirdLoose = Sprite("Loss3", t, 1, 4.2f, 0, false);
        hud.McLeft = Ability("McLeft", t, -5.5f, false);
        hud.LeRight = Ability("LeRight", t, 5.5f, true);
        // The effect has no parent, so it sits at the world origin rather than at the GUI offset,
        // and it is kept aside as a prefab.
        hud.McLeftEffect = Sprite("McLeftEffect", null, 0, 0);
        Host.KeepAside(hud.McLeftEffect);

        var choose = Make("ChoosePopup", null, gui.x, 0, -1).AddComponent<CharacterChoosePopup>();
        choose.DetectiveButton = Select("DetectiveButton", choose.transform, -2);
        choose.GirldButton = Select("GirlButton", choose.transform, 2);
    }

    static PlayerAbility Ability(string name, Transform hud, float x, bool girl)
    {
        var ability = Button<PlayerAbility>(name, hud, x, -4);
        // Only the LeRight ability passes true here.
        ability.isLeRightSpell = girl;
        ability.AbilityTime = 5;
        ability.SpellIcon = Sprite(name + "Icon", ability.transform, 0, 0, -0.1f);
        // The aim starts hidden on its own, so showing the ability later still leaves the aim
        // hidden.
        ability.SpellAim = Sprite(name + "Aim", ability.transform, 0, 0, -0.1f, false);
        // The ability is deactivated after its children are attached, so the whole ability, icon
        // included, starts hidden.
        ability.gameObject.SetActive(false);
        return ability;
    }

    static SelectButton Select(string name, Transform parent, float x)
    {
        var button = Button<SelectButton>(name, parent, x, 0);
        // The highlight is 0.1 behind the button and starts hidden.
        button.HightLights = Sprite(name + "Light", button.transform, 0, 0, 0.1f, false);
        return button;
    }

    static void Popups(GameManager manager, int level)
    {
        var loose = Make("LoosePopup", null, gui.x, 0, -2).AddComponent<LoosePopup>();
        // The end event at 0.3 s sends DestroyPopup.
        loose.EndClip = Clip("LooseEnd", 0.3f, 0.3f, "DestroyPopup");
        Legacy(loose.gameObject, loose.EndClip);
        loose.LevelSelect = Button<GuiButton>("LooseLevelSelect", loose.transform, -1.5f, -1);
        loose.Replay = Button<GuiButton>("LooseReplay", loose.transform, 1.5f, -1);
        Host.KeepAside(loose.gameObject);
        manager.LooseGUI = loose;

        var score = Make("ScorePopup", null, gui.x, 0, -2).AddComponent<ScorePopup>();
        var t = score.transform;
        // The event name is sent exactly as written. MonoBehaviour.Send does nothing when no
        // method of that name exists, so this string must match a ScorePopup method name letter
        // for letter.
        score.EndAnimation = Clip("ScoreEnd", 0.3f, 0.3f, "DestroyPoopup");
        Legacy(score.gameObject, score.EndAnimation);
        score.FirstStar = Sprite("WinStar1", t, -1, 1.5f, 0, false);
        score.SecondStar = Sprite("WinStar2", t, 0, 1.5f, 0, false);
        score.ThirdStar = Sprite("WinStar3", t, 1, 1.5f, 0, false);
        score.NexHightScore = Sprite("NewHighScore", t, 0, 2.5f).transform;
        score.ScoreText = Make("Score", t, 0, 0.5f).AddComponent<TextMesh>();
        score.LevelSelect = Button<GuiButton>("ScoreLevelSelect", t, -2, -1);
        score.Replay = Button<GuiButton>("ScoreReplay", t, 0, -1);
        score.NextLevel = Button<GuiButton>("NextLevel", t, 2, -1);
        Host.KeepAside(score.gameObject);
        manager.WinGUI = score;

        // The comics popup is built only for scene 16, the last level.
        if (level != 16) return;
        var comics = Make("Comics", null, gui.x, 0, -4).AddComponent<ComicsPopup>();
        comics.Delay = 0.5f;
        comics.To = Color.white;
        comics.From = new Color(1, 1, 1, 0);
        comics.LeftPart = new GameObject[3];
        comics.RightPart = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // There are three panels per side, at local y 2, 0 and -2.
            comics.LeftPart[i] = Sprite("LeftPanel" + (i + 1), comics.transform, -3, 2 - 2 * i);
            comics.RightPart[i] = Sprite("RightPanel" + (i + 1), comics.transform, 3, 2 - 2 * i);
        }
        comics.LeftButton = Button<GuiButton>("LeftPage", comics.transform, -3, 0, -0.1f);
        comics.RightButton = Button<GuiButton>("RightPage", comics.transform, 3, 0, -0.1f);
        // Each 5 by 6 page button covers its whole column of panels. The left one spans x -5.5 to
        // -0.5 and y -3 to 3 relative to the popup.
        comics.LeftButton.transform.localScale = comics.RightButton.transform.localScale = new Vector3(5, 6, 1);
        // The last page starts visible and sits in front of the panels and page buttons, at z
        // -0.2.
        comics.WhatBack = Sprite("LastPage", comics.transform, 0, 0, -0.2f);
        Host.KeepAside(comics.gameObject);
        manager.Comix = comics;
    }

    static TutorialTooltips Tooltip(string name, float x, float y)
    {
        // Every tooltip is at z -0.8 with a picture child, fades from white to transparent with
        // TimeToDie 3, and starts hidden.
        var tip = Make(name, null, x, y, -0.8f).AddComponent<TutorialTooltips>();
        Sprite(name + "Picture", tip.transform, 0, 0);
        tip.TimeToDie = 3;
        tip.From = Color.white;
        tip.To = new Color(1, 1, 1, 0);
        tip.gameObject.SetActive(false);
        return tip;
    }

    static void Tutorial()
    {
        var tutorial = new GameObject("TutorialManager").AddComponent<TutorialManager>();
        tutorial.RedBlink = Sprite("RedBlink", null, 0, 0, -0.9f);
        tutorial.BlinkColor = Color.red;
        tutorial.TimeToArrowSpawn = 1;
        tutorial.TimeToSwipeSpawn = 2;
        tutorial.RedBlinkOneTime = 0.3f;
        tutorial.FirstArrow = Tooltip("FirstArrow", -3, -2);
        tutorial.LeftSwipe = Tooltip("LeftSwipe", 0, -2);
        tutorial.UpSwipe = Tooltip("UpSwipe", -5, -2);
        tutorial.InversedSwipe = Tooltip("InversedSwipe", 0, 2);
        tutorial.PlayerSelect = Tooltip("PlayerSelect", 0, 3);
        tutorial.BlockTrapArrow = Tooltip("BlockTrapArrow", -3, 1);
        tutorial.MoveTry = Tooltip("MoveTry", 0, 1);
        // The tutorial text sits near the top of the main camera's view, at z -0.9.
        tutorial.DetectiveText = Make("DetectiveText", null, 0, 3.8f, -0.9f).AddComponent<TextMesh>();
    }
}
