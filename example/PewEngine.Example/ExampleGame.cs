// An example game for PewEngine, with placeholder art made in code.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PewEngine.Computers;
using PewEngine.Modules;
using PewEngine.Modules.Engines;
using PewEngine.Modules.Equipment;
using PewEngine.Modules.Weapons;
using PewEngine.Projectiles;
using PewEngine.Ships;
using PewEngine.Universe;
using PewEngine.Universe.Economy;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Ralvero.Common.Camera;

namespace PewEngine.Example
{
    /// <summary>
    /// Does a game's part and no more: initializes the galaxy, builds a level with its scene and
    /// pools, a player ship and a pirate, then updates and draws the level each frame.
    /// </summary>
    public class ExampleGame : Game
    {
        /// <summary>
        /// The one sector the galaxy treats as home. The start location, the player and the pirate
        /// all use it.
        /// </summary>
        private static readonly Point HomeSector = new Point(10, 10);

        /// <summary>
        /// Created in LoadContent. Draw uses it both for the level's draw context and for the
        /// screen-space computer pass.
        /// </summary>
        private SpriteBatch spriteBatch;

        /// <summary>
        /// Draw points it at the player ship's position every frame before the level is drawn
        /// through it.
        /// </summary>
        private Camera2D camera;

        /// <summary>
        /// Built once in LoadContent. Update and Draw rely on it and on its player ship already
        /// existing.
        /// </summary>
        private Level level;

        public ExampleGame()
        {
            var graphics = new GraphicsDeviceManager(this);
            // The minimap position in BuildShip is worked out from the viewport, and these sizes
            // make that 1024 by 768.
            graphics.PreferredBackBufferWidth = 1024;
            graphics.PreferredBackBufferHeight = 768;
            this.Window.Title = "PewEngine example";
        }

        protected override void LoadContent()
        {
            this.spriteBatch = new SpriteBatch(this.GraphicsDevice);
            this.camera = new Camera2D(this.GraphicsDevice.Viewport);

            // Three trade goods. The same ore and gadgets objects are later loaded into the
            // pirate's cargo, so the goods registered with TradeGoods are the very instances the
            // ship carries.
            var ore = new Goods("Ore", 10, 5, 20, new[] { SectorEconomy.Manufacturing }, new SectorEconomy[0], new[] { SectorEconomy.Mining }, new SectorEconomy[0]);
            var grain = new Goods("Grain", 4, 2, 8, new[] { SectorEconomy.Mining }, new[] { SectorEconomy.Research }, new[] { SectorEconomy.Agriculture }, new SectorEconomy[0]);
            var gadgets = new Goods("Gadgets", 50, 30, 80, new[] { SectorEconomy.Tourism }, new[] { SectorEconomy.Agriculture }, new[] { SectorEconomy.Manufacturing }, new[] { SectorEconomy.Research });

            // A uniform 256 by 256 map: 65,536 entries that all hold the same value.
            Galaxy.GalaxyMap = Enumerable.Repeat(64, 256 * 256).ToArray();
            Galaxy.NameParts = new[] { "ar", "ben", "cor", "dal", "ex", "fir", "gan", "hol" };
            Galaxy.SectorWidthPixels = 1000;
            // Only HomeSector is listed as a home sector.
            Galaxy.HomeSectors = new[] { HomeSector };
            // All of the galaxy's static fields are set before this flag is raised and before the
            // first SystemLocation is built below.
            Galaxy.IsInitialized = true;
            TradeGoods.InitializeTradeGoods(new List<Goods> { ore, grain, gadgets });

            SpriteFont font = this.Font();
            // Both keys point at the same block font. The ship software in BuildShip looks fonts
            // up by these exact names, so both sides must keep the same names.
            SessionContext.Fonts["Label"] = font;
            SessionContext.Fonts["Warning"] = font;

            // System index 0 of the home sector. Both ships start here.
            var start = new SystemLocation(HomeSector, 0);
            this.level = new Level { Enabled = true, Visible = true };
            // The star and planet sprites are given once here, and ReloadInitialize hands each
            // body its own clone.
            this.level.Scene = new SpaceScene(this.Animation(160, 160, Color.Gold, 100, true, "Star"), this.Animation(48, 48, Color.CornflowerBlue, 100, true, "Planet"));
            // Loads the start system's star and planets into the scene before the ships are placed
            // relative to them.
            this.level.Scene.ReloadInitialize(start);
            // Registered on Galaxy before any ship is built or pooled.
            Galaxy.Level = this.level;

            // The laser and the missile are templates. The pools below get clones of them, and
            // BuildShip gives these same objects to each ship's weapons.
            var laser = new Projectile
            {
                Name = "Laser", Sprites = this.Sprite(3, 12, Color.Cyan), Sound = this.Silence(), Damage = 5, DamageType = Damage.ShieldsAndHull,
                Lifetime = 1000, MaxSpeed = 16, ThrusterPower = 100, Mass = 10,
                ExplosionCluster = Cluster("Explosion"), TrailCluster = new ActorCluster()
            };
            // Its explosion and trail clusters name "Explosion" and "Trail", which are the names
            // of the effect templates filled into EffectsPool below.
            var missile = new AntiRadiationMissile
            {
                Name = "Missile", Sprites = this.Sprite(5, 14, Color.White), Sound = this.Silence(), Damage = 60, DamageType = Damage.ShieldsAndHull,
                Lifetime = 5000, MaxSpeed = 9, ThrusterPower = 20, Mass = 20, RotationSpeed = 0.08f, ArmingDelay = 300, FriendOrFoe = true,
                Range = 5000, ExplosionCluster = Cluster("Explosion", "Explosion"), TrailCluster = Cluster("Trail"), TrailInterval = 30
            };

            // Twenty laser clones and eight missile clones. The templates themselves never enter
            // the pool.
            Fill(this.level.ProjectilePool, laser, 20);
            Fill(this.level.ProjectilePool, missile, 8);
            // Explosions and trail puffs do not loop; their frames last 400 ms and 300 ms.
            Fill(this.level.EffectsPool, new ReusableAnimatedActor { Name = "Explosion", Sprites = this.Animation(24, 24, Color.OrangeRed, 400, false, "Boom") }, 30);
            Fill(this.level.EffectsPool, new ReusableAnimatedActor { Name = "Trail", Sprites = this.Animation(4, 4, Color.Gray, 300, false, "Puff") }, 60);
            Fill(this.level.CargoContainerPool, new CargoContainer { Name = "Container", Sprites = this.Animation(12, 12, Color.Bisque, 100, true, "Spin"), MaxSpeed = 2 }, 10);
            // Two jump points, each carrying both an "Entry" and an "Exit" animation over one
            // shared texture.
            Fill(this.level.JumpPointPool, new JumpPoint { Name = "JumpPoint", Sprites = this.Animation(64, 64, Color.MediumPurple, 100, true, "Entry", "Exit"), Lifetime = 2000 }, 2);

            // Planets take their places on their first update; the ships start near the first one.
            this.level.Scene.Update(new UpdateContext { GameTime = new GameTime() });
            // The position of the first planet, or the origin when the system has no planets.
            Vector2 near = this.level.Scene.Planets.Select(planet => planet.Position).DefaultIfEmpty(Vector2.Zero).First();

            // The player gets 1000 hull and the pirate 60. Apart from name and colour, both come
            // from the same BuildShip.
            Ship player = this.BuildShip("Player", Color.LimeGreen, 1000, laser, missile);
            // 250 pixels below the first planet, since Y grows downward on screen.
            player.Position = near + new Vector2(0, 250);
            player.Location = start;
            // The arrow keys thrust in four directions. Space and Left Control fire the weapons
            // whose Trigger is Primary or Secondary. J starts a jump to the next system index in
            // the same sector, wrapping with the modulo: with 3 stars, index 2 goes to 0. The
            // lambdas read player.Location when the key is pressed, so after a jump the next J
            // counts from the new index.
            player.AttachHumanController(new List<KeyBinding>
            {
                new KeyBinding(Keys.Up, () => player.FireThrusters(ThrustDirection.Forward)),
                new KeyBinding(Keys.Down, () => player.FireThrusters(ThrustDirection.Backward)),
                new KeyBinding(Keys.Left, () => player.FireThrusters(ThrustDirection.Left)),
                new KeyBinding(Keys.Right, () => player.FireThrusters(ThrustDirection.Right)),
                new KeyBinding(Keys.Space, player.FirePrimaryWeapons),
                new KeyBinding(Keys.LeftControl, player.FireSecondaryWeapons),
                new KeyBinding(Keys.J, () => player.InitializeJump(new SystemLocation(player.Location.Coordinates, (player.Location.SystemIndex + 1) % player.Location.Sector.StarCount())))
            });
            // The player is handed to the level directly, while the pirate below goes into
            // ShipPool instead.
            this.level.SetPlayerShip(player);

            Ship pirate = this.BuildShip("Pirate", Color.OrangeRed, 60, laser, missile);
            // Offset (250, -300) from the player, which puts the pirate at the first planet plus
            // (250, -50).
            pirate.Position = player.Position + new Vector2(250, -300);
            pirate.Location = start;
            // The pirate's cargo. DamageAndEquipmentTests show a destroyed ship dropping its goods
            // as containers.
            pirate.LoadCargo(ore);
            pirate.LoadCargo(gadgets);
            // Gives the pirate the behaviour tree that AITests exercises.
            pirate.AttachAIController();
            this.level.ShipPool.AddActorToPool(pirate);
        }

        protected override void Update(GameTime gameTime)
        {
            // One keyboard snapshot per frame serves both the Escape check and the level's update.
            KeyboardState keyboard = Keyboard.GetState();

            if (keyboard.IsKeyDown(Keys.Escape))
            {
                // Exit returns here, so the rest of this Update still runs for the frame.
                this.Exit();
            }

            this.level.Update(new UpdateContext { GameTime = gameTime, KeyboardState = keyboard });
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            this.GraphicsDevice.Clear(Color.Black);
            this.camera.Position = this.level.PlayerShip.Position;
            // The level and the computer pass share one context.
            var context = new DrawContext { SpriteBatch = this.spriteBatch, GraphicsDevice = this.GraphicsDevice, Camera = this.camera, GameTime = gameTime };

            this.level.Draw(context);

            // The computer's software (minimap, labels, warnings) draws in screen coordinates.
            this.spriteBatch.Begin();
            this.level.PlayerShip.Computer.Draw(context);
            this.spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Builds a complete ship: hull stats, five mounted modules, a full launcher and four
        /// programs, followed by Initialize. Every ship built this way shares the same laser and
        /// missile template objects.
        /// </summary>
        private Ship BuildShip(string name, Color color, float hull, Projectile laser, AmmoProjectile missile)
        {
            var ship = new Ship
            {
                Name = name, Sprites = this.Animation(32, 48, color, 100, true, "Idle"), InventorySprite = this.Sprite(32, 48, color), MountPointSprite = this.Sprite(8, 8, Color.Gray),
                ExplosionCluster = Cluster("Explosion", "Explosion", "Explosion", "Explosion"), Sound = this.Silence(),
                HullMax = hull, Mass = 1000, MaxSpeed = 6, ThrusterPower = 150, RotationSpeed = 0.05f, HasCargoBay = true, CargoCapacity = 10, FuelCapacity = 100
            };

            // A 1000 ms cooldown. The reflection below gives it 100 health at full and a recharge
            // of 10 per second.
            var shield = new Shield
            {
                Name = "Shield", Sprites = this.Sprite(8, 8, Color.Blue), Sound = this.Silence(), CoolDown = 1000, PowerRequired = 2, Mass = 50,
                ShieldAnimation = this.Animation(64, 64, Color.DeepSkyBlue * 0.4f, 300, false, "ShieldDeflection")
            };
            // The game's content loader sets these through their private setters.
            typeof(Shield).GetProperty("HealthMax").SetValue(shield, 100f);
            typeof(Shield).GetProperty("HealthRechargeRate").SetValue(shield, 10f);

            // Fires on the secondary trigger and lists only the missile template in Projectile,
            // holding at most four rounds.
            var launcher = new AmmoWeapon
            {
                Name = "Launcher", Sprites = this.Sprite(8, 8, Color.Gray), Sound = this.Silence(), CoolDown = 600, Trigger = WeaponTrigger.Secondary, PowerRequired = 5,
                AmmoCapacity = 4, Projectile = new List<Asset<Projectile>> { new Asset<Projectile> { AssetContainer = missile } }, Heat = Heat(), Mass = 80
            };

            // The mounting order fixes MountPoints: engine at 0, generator at 1, shield at 2,
            // laser cannon at 3 and launcher at 4.
            Mount(ship, Slot.Engine, new Engine
            {
                Name = "Engine", Sprites = this.Sprite(8, 8, Color.Gray), ThrustSprite = this.Sprite(12, 16, Color.Orange), ThrusterPower = 300, JumpChargeTime = 1500, Mass = 200, Heat = Heat()
            });
            Mount(ship, Slot.Equipment, new Generator { Name = "Generator", Sprites = this.Sprite(8, 8, Color.Gray), PowerMax = 100, PowerRechargeRate = 20, Mass = 100 });
            Mount(ship, Slot.Shield, shield);
            Mount(ship, Slot.Weapon, new Weapon
            {
                Name = "Laser cannon", Sprites = this.Sprite(8, 8, Color.Gray), Sound = this.Silence(), CoolDown = 250, Trigger = WeaponTrigger.Primary, PowerRequired = 5,
                Projectile = new List<Asset<Projectile>> { new Asset<Projectile> { AssetContainer = laser } }, Heat = Heat(), Mass = 50
            });
            Mount(ship, Slot.Weapon, launcher);

            // Filled after mounting with one LoadAmmo per slot, so each ship starts with
            // AmmoCapacity (4) missiles. The success flag LoadAmmo returns is not checked.
            for (int i = 0; i < launcher.AmmoCapacity; i++)
            {
                launcher.LoadAmmo(missile);
            }

            // The scanner's range of 5000 matches the missile's Range. The 200 by 200 minimap sits
            // 110 pixels in from the right and bottom edges, which at 1024 by 768 is (914, 658).
            ship.Computer.InstallSoftware(new Scanner
            {
                Name = "Scanner", Range = 5000, MapDot = this.Sprite(3, 3, Color.White),
                Minimap = new Asset<Sprite> { AssetContainer = new Sprite(this.Texture(200, 200, Color.DarkSlateGray * 0.6f)) { Position = new Vector2(this.GraphicsDevice.Viewport.Width - 110, this.GraphicsDevice.Viewport.Height - 110) } }
            });
            ship.Computer.InstallSoftware(new InertialDampener { Name = "Inertial dampener" });
            // FontName must match a key registered in SessionContext.Fonts in LoadContent.
            ship.Computer.InstallSoftware(new MissileWarningSystem
            {
                Name = "Missile warning", FontName = "Warning", AlarmSound = this.Silence(), WarningMessageLine1 = "MISSILE LOCK", WarningMessageLine2 = "Evade!"
            });
            ship.Computer.InstallSoftware(new NavigationalAid
            {
                Name = "Navigational aid", LabelFontName = "Label", WarningFontName = "Warning", ShowStartportLabelsAtEdges = true,
                StarWarningDistance = 300, WarningMessageLine1 = "WARNING: STAR PROXIMITY", WarningMessageLine2 = "Hull burning"
            });

            // Called only after every module and program is in place.
            ship.Initialize();
            return ship;
        }

        /// <summary>
        /// Gives each module its own mount point, named after its slot and restricted to it, so a
        /// ship has exactly as many mount points as mounted modules, all at the same offset.
        /// </summary>
        private static void Mount(Ship ship, Slot slot, Module module)
        {
            // Weapons fire from the nose of the hull.
            var mount = new MountPoint { Name = slot.ToString(), AllowableType = slot, ParentShip = ship, MountPointOffset = new Vector2(0, -26) };
            ship.MountPoints.Add(mount);
            mount.InstallModule(module);
        }

        /// <summary>
        /// Adds count deep clones of the template, cast back to T. The template never joins the
        /// pool, and a count of 0 adds nothing.
        /// </summary>
        private static void Fill<T>(ActorPool pool, T template, int count) where T : IPoolableActor, IDeepCloneable
        {
            for (int i = 0; i < count; i++)
            {
                pool.AddActorToPool((T)template.Clone());
            }
        }

        private static ActorCluster Cluster(params string[] names)
        {
            // The list keeps the order and any repeats of the names: a ship's explosion lists
            // "Explosion" four times and the missile's lists it twice.
            return new ActorCluster { ActorNames = names.ToList() };
        }

        private static HeatSignature Heat()
        {
            // Returns a new object on each call, so no two modules share one heat state.
            return new HeatSignature { HeatingCoefficient = 2, CoolingCoefficient = 1, TemperatureMax = 100 };
        }

        private Texture2D Texture(int width, int height, Color color)
        {
            var texture = new Texture2D(this.GraphicsDevice, width, height);
            // Paints one colour over every pixel. The array has exactly width × height entries, as
            // SetData needs.
            texture.SetData(Enumerable.Repeat(color, width * height).ToArray());
            return texture;
        }

        private Asset<Sprite> Sprite(int width, int height, Color color)
        {
            // Each call makes its own texture, unlike Animation, which shares one texture across
            // all its names.
            return new Asset<Sprite> { AssetContainer = new Sprite(this.Texture(width, height, color)) };
        }

        /// <summary>
        /// Named one-frame animations over one plain texture; each shows for frameTime milliseconds.
        /// </summary>
        private Asset<AnimationSet> Animation(int width, int height, Color color, int frameTime, bool loop, params string[] names)
        {
            var set = new AnimationSet();
            Texture2D texture = this.Texture(width, height, color);
            // Every name adds one AnimatedSprite over the same texture, with the same frame time
            // and loop flag. For example, the jump point gets "Entry" and "Exit", both over one 64
            // by 64 purple texture.
            names.ToList().ForEach(name => set.AnimatedSpritePool.Add(new AnimatedSprite { Name = name, Texture = texture, FrameTime = frameTime, Loop = loop }));
            return new Asset<AnimationSet> { AssetContainer = set };
        }

        private Asset<Sound> Silence()
        {
            // 4410 bytes of 16-bit mono PCM are 2205 samples, a tenth of a second at 22050 Hz. A
            // new byte array is all zeros, so the sound is silent. Each call builds its own
            // SoundEffect.
            return new Asset<Sound> { AssetContainer = new Sound(new SoundEffect(new byte[4410], 22050, AudioChannels.Mono)) };
        }

        /// <summary>
        /// Every printable character is a 5x7 block; the space is blank.
        /// </summary>
        private SpriteFont Font()
        {
            // A 6 by 8 texture, which the 48-entry array fills row by row.
            var texture = new Texture2D(this.GraphicsDevice, 6, 8);
            // i % 6 is the column and i / 6 the row. Columns 0 to 4 of rows 0 to 6 are white; the
            // sixth column and the bottom row are transparent.
            texture.SetData(Enumerable.Range(0, 48).Select(i => i % 6 < 5 && i / 6 < 7 ? Color.White : Color.Transparent).ToArray());
            // The 95 printable ASCII characters, from 32 (space) to 126.
            List<char> characters = Enumerable.Range(32, 95).Select(c => (char)c).ToList();
            // The space maps to the transparent sixth column. Every other character maps to the 5
            // by 8 block, including its transparent bottom row.
            List<Rectangle> glyphs = characters.Select(c => c == ' ' ? new Rectangle(5, 0, 1, 8) : new Rectangle(0, 0, 5, 8)).ToList();
            List<Rectangle> cropping = characters.Select(c => new Rectangle(0, 0, 5, 8)).ToList();
            // Left bearing 0, width 5 and right bearing 1, so each character advances 6 pixels and
            // leaves a one-pixel gap.
            List<Vector3> kerning = characters.Select(c => new Vector3(0, 5, 1)).ToList();
            // Line spacing is 10 with no extra spacing, and '?' stands in for any character
            // outside the list.
            return new SpriteFont(texture, glyphs, cropping, characters, 10, 0, kerning, '?');
        }
    }
}
