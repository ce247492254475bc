/*
 * Builds the fixtures the engine tests share: galaxy settings with two trade goods, a level with
 * its scene and actor pools filled from cloned templates, and ships assembled from modules and
 * computer software. NewLevel resets the static Galaxy state every time and sets Galaxy.Level,
 * whose ship pool NewShip then joins, so a level is made before its ships. All textures are plain
 * white and created through Gpu.Run with Gpu.Device, and sounds are short PCM buffers. Tick makes
 * the UpdateContext that drives Level.Update, and DrawFrame renders into an off-screen target and
 * reads the pixels back.
 */
using System;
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

namespace PewEngine.Tests
{
    /// <summary>
    /// Sets up what a game sets up: the galaxy, trade goods, a level with the project's scene and
    /// filled pools, and ships built from modules and software.
    /// </summary>
    public static class World
    {
        /// <summary>
        /// Its coordinates match the only home sector set in InitializeGalaxy; the jump tests
        /// travel from here to the second argument 1 at the same coordinates.
        /// </summary>
        public static readonly SystemLocation Home = new SystemLocation(new Point(10, 10), 0);

        public static readonly Goods Ore = new Goods("Ore", 10, 5, 20, new[] { SectorEconomy.Manufacturing }, new SectorEconomy[0], new[] { SectorEconomy.Mining }, new SectorEconomy[0]);

        public static readonly Goods Grain = new Goods("Grain", 4, 2, 8, new[] { SectorEconomy.Mining }, new[] { SectorEconomy.Research }, new[] { SectorEconomy.Agriculture }, new SectorEconomy[0]);

        public static void InitializeGalaxy()
        {
            // All 256 × 256 map cells get the same value, so no sector differs from another.
            Galaxy.GalaxyMap = Enumerable.Repeat(64, 256 * 256).ToArray();
            Galaxy.NameParts = new[] { "al", "bor", "cen", "dra", "eth" };
            Galaxy.SectorWidthPixels = 1000;
            Galaxy.HomeSectors = new[] { new Point(10, 10) };
            // The flag is raised only after the map, names, sector width and home sectors are
            // assigned; Ore and Grain are then the only registered trade goods.
            Galaxy.IsInitialized = true;
            TradeGoods.InitializeTradeGoods(new List<Goods> { Ore, Grain });
        }

        public static Texture2D Texture(int width, int height)
        {
            // Gpu.Run hands back the lambda's result; every one of the width × height pixels is
            // set to white.
            return Gpu.Run(() =>
            {
                var texture = new Texture2D(Gpu.Device, width, height);
                texture.SetData(Enumerable.Repeat(Color.White, width * height).ToArray());
                return texture;
            });
        }

        public static Asset<Sprite> Sprite(int size)
        {
            return new Asset<Sprite> { AssetContainer = new Sprite(Texture(size, size)) };
        }

        public static Asset<AnimationSet> Animation(int size, bool loop, params string[] names)
        {
            var set = new AnimationSet();
            // The texture is twice as wide as it is tall, room for two square frames to match
            // FrameCount 2; every named sprite shares it and shows each frame for 50 ms.
            var texture = Texture(size * 2, size);
            names.ToList().ForEach(name => set.AnimatedSpritePool.Add(new AnimatedSprite { Name = name, Texture = texture, FrameCount = 2, FrameTime = 50, Loop = loop }));
            return new Asset<AnimationSet> { AssetContainer = set };
        }

        public static Asset<Sound> Sound()
        {
            // 4410 bytes at 22050 Hz mono are 2205 sixteen-bit samples, a tenth of a second.
            return new Asset<Sound> { AssetContainer = new Sound(new SoundEffect(new byte[4410], 22050, AudioChannels.Mono)) };
        }

        public static ActorCluster Explosion()
        {
            // The actor name matches the explosion template that NewLevel fills into the effects
            // pool.
            return new ActorCluster { ActorNames = new List<string> { "Explosion" } };
        }

        public static Projectile Laser()
        {
            return new Projectile
            {
                Name = "Laser", Sprites = Sprite(4), Sound = Sound(), Damage = 10, DamageType = Damage.ShieldsAndHull,
                Lifetime = 1000, MaxSpeed = 20, ThrusterPower = 100, Mass = 10,
                ExplosionCluster = Explosion(), TrailCluster = new ActorCluster(), TrailInterval = 50
            };
        }

        public static T Missile<T>(string name) where T : GuidedMissile, new()
        {
            return new T
            {
                Name = name, Sprites = Sprite(4), Sound = Sound(), Damage = 30, DamageType = Damage.ShieldsAndHull, Lifetime = 5000, MaxSpeed = 10,
                ThrusterPower = 100, Mass = 10, RotationSpeed = 0.5f, ArmingDelay = 100,
                ExplosionCluster = Explosion(), TrailCluster = new ActorCluster(), Price = 50
            };
        }

        /// <summary>
        /// A new level, set as Galaxy.Level, showing the home system, with pools filled from templates.
        /// </summary>
        public static Level NewLevel(params Projectile[] projectiles)
        {
            InitializeGalaxy();
            var level = new Level { Enabled = true, Visible = true };
            level.Scene = new SpaceScene(Animation(64, true, "Star"), Animation(32, true, "Planet"));
            level.Scene.ReloadInitialize(Home);
            Galaxy.Level = level;

            // With no templates passed, DefaultIfEmpty yields one Laser, so the pool gets 5
            // lasers; otherwise each passed template gets 5 copies. Laser() is built in either
            // case.
            foreach (var template in projectiles.DefaultIfEmpty(Laser()))
            {
                Fill(level.ProjectilePool, template, 5);
            }

            // The effects pool gets 10 explosions, the container pool 5 containers and the jump
            // point pool 2 jump points.
            Fill(level.EffectsPool, new ReusableAnimatedActor { Name = "Explosion", Sprites = Animation(8, false, "Boom") }, 10);
            Fill(level.CargoContainerPool, new CargoContainer { Name = "Container", Sprites = Animation(8, true, "Spin"), MaxSpeed = 2 }, 5);
            Fill(level.JumpPointPool, new JumpPoint { Name = "JumpPoint", Sprites = Animation(16, true, "Entry", "Exit"), Lifetime = 1000 }, 2);
            return level;
        }

        private static void Fill<T>(ActorPool pool, T template, int count) where T : IPoolableActor, IDeepCloneable
        {
            // Each pool entry is its own Clone of the template, cast back to T, so the template
            // instance never enters the pool.
            for (int i = 0; i < count; i++)
            {
                pool.AddActorToPool((T)template.Clone());
            }
        }

        /// <summary>
        /// A container from the level's pool, floating with the goods at the position.
        /// </summary>
        public static CargoContainer Container(Level level, Vector2 position, Goods goods)
        {
            // Takes the pool's first available container and makes it enabled and visible so that
            // level updates reach it.
            var container = level.CargoContainerPool.GetFirstAvailableActor<CargoContainer>();
            container.Position = position;
            container.Goods = goods;
            container.Enabled = container.Visible = true;
            return container;
        }

        public static Weapon Gun()
        {
            // Primary trigger, 200 ms cooldown, and the Laser as its single projectile type.
            return new Weapon
            {
                Name = "Gun", Sprites = Sprite(4), Sound = Sound(), CoolDown = 200, Trigger = WeaponTrigger.Primary, PowerRequired = 5,
                Projectile = new List<Asset<Projectile>> { new Asset<Projectile> { AssetContainer = Laser() } },
                Heat = new HeatSignature { HeatingCoefficient = 2, CoolingCoefficient = 1, TemperatureMax = 100 }, Mass = 50, Price = 100
            };
        }

        public static AmmoWeapon Launcher(params AmmoProjectile[] ammo)
        {
            // Secondary trigger, 500 ms cooldown; its projectile list holds exactly the ammo types
            // passed, so with none it is empty.
            return new AmmoWeapon
            {
                Name = "Launcher", Sprites = Sprite(4), Sound = Sound(), CoolDown = 500, Trigger = WeaponTrigger.Secondary, AmmoCapacity = 4,
                Projectile = ammo.Select(a => new Asset<Projectile> { AssetContainer = a }).ToList(),
                Heat = new HeatSignature { HeatingCoefficient = 2, CoolingCoefficient = 1, TemperatureMax = 100 }, Mass = 80, Price = 300
            };
        }

        public static Shield Shield(float strength)
        {
            // The strength becomes HealthMax; the shield recharges at 10.
            var shield = new Shield { Name = "Shield", Sprites = Sprite(4), Sound = Sound(), ShieldAnimation = Animation(40, false, "ShieldDeflection"), CoolDown = 500, PowerRequired = 1, Mass = 40 };
            // The content loader sets these through their private setters.
            typeof(Shield).GetProperty("HealthMax").SetValue(shield, strength);
            typeof(Shield).GetProperty("HealthRechargeRate").SetValue(shield, 10f);
            return shield;
        }

        /// <summary>
        /// A ship with engine, generator, shield, a primary gun, a secondary launcher and spare
        /// equipment mounts, a scanner and an inertial dampener, initialized and in the level's pool.
        /// </summary>
        public static Ship NewShip(string name, Vector2 position, float shieldStrength = 0, params AmmoProjectile[] ammo)
        {
            // CargoCapacity 2 and FuelCapacity 100 are the limits the cargo and fuel tests count
            // against.
            var ship = new Ship
            {
                Name = name, Position = position, Sprites = Animation(32, true, "Idle"), InventorySprite = Sprite(16), MountPointSprite = Sprite(8),
                ExplosionCluster = Explosion(), Sound = Sound(), HullMax = 100, Mass = 1000, MaxSpeed = 10, ThrusterPower = 1000,
                RotationSpeed = 0.1f, CargoCapacity = 2, FuelCapacity = 100, HasCargoBay = true, Price = 5000, Description = "A test hull"
            };

            // JumpChargeTime 100 is the charge the jump tests count off in 20 ms ticks.
            Mount(ship, Slot.Engine, new Engine
            {
                Name = "Engine", Sprites = Sprite(4), ThrustSprite = Sprite(8), ThrusterPower = 4000, JumpChargeTime = 100, Mass = 200,
                Heat = new HeatSignature { HeatingCoefficient = 2, CoolingCoefficient = 1, TemperatureMax = 100 }
            });
            Mount(ship, Slot.Equipment, new Generator { Name = "Generator", Sprites = Sprite(4), PowerMax = 100, PowerRechargeRate = 10, Mass = 100 });
            // The shield mount is always added, but it stays empty unless the strength is
            // positive, which the default of 0 is not.
            Mount(ship, Slot.Shield, shieldStrength > 0 ? Shield(shieldStrength) : null);
            // The gun is mounted before the launcher, so tests that look up the first weapon mount
            // find the gun.
            Mount(ship, Slot.Weapon, Gun());
            Mount(ship, Slot.Weapon, Launcher(ammo));
            // Two empty equipment mounts are left free for tests to install modules into.
            Mount(ship, Slot.Equipment, null);
            Mount(ship, Slot.Equipment, null);

            var minimap = Sprite(64);
            // A game puts the minimap in a corner of the screen, not at the origin.
            minimap.AssetContainer.Position = new Vector2(560, 400);
            // The scanner covers 5000 units, enough for the other ships the tests place within a
            // few thousand units.
            ship.Computer.InstallSoftware(new Scanner { Name = "Scanner", Range = 5000, Minimap = minimap, MapDot = Sprite(2) });
            ship.Computer.InstallSoftware(new InertialDampener { Name = "Dampener" });
            // Initialize runs after every mount and piece of software is in place; the ship then
            // starts at Home and joins the ship pool of whichever level Galaxy.Level holds.
            ship.Initialize();
            ship.Location = Home;
            Galaxy.Level.ShipPool.AddActorToPool(ship);
            return ship;
        }

        public static void Mount(Ship ship, Slot slot, Module module)
        {
            // Each mount is named after its slot and linked to the ship before it is added; a null
            // module leaves the mount empty.
            var mount = new MountPoint { Name = slot.ToString(), AllowableType = slot, ParentShip = ship };
            ship.MountPoints.Add(mount);

            if (module != null)
            {
                mount.InstallModule(module);
            }
        }

        public static UpdateContext Tick(int milliseconds = 20, params Keys[] keys)
        {
            // Total game time is fixed at one second and the elapsed time is the tick length, 20
            // ms by default; the given keys count as held for this update.
            return new UpdateContext
            {
                GameTime = new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromMilliseconds(milliseconds)),
                KeyboardState = new KeyboardState(keys)
            };
        }

        /// <summary>
        /// Draws into an off-screen target the size of the viewport and returns its pixels.
        /// </summary>
        public static Color[] DrawFrame(Vector2 cameraPosition, Action<DrawContext> draw)
        {
            return Gpu.Run(() =>
            {
                var device = Gpu.Device;
                // The target matches the viewport, so the returned array has viewport width ×
                // height pixels, row by row.
                var target = new RenderTarget2D(device, device.Viewport.Width, device.Viewport.Height);
                device.SetRenderTarget(target);
                device.Clear(Color.Black);
                var context = new DrawContext
                {
                    SpriteBatch = new SpriteBatch(device), GraphicsDevice = device,
                    Camera = new Camera2D(device.Viewport) { Position = cameraPosition }, GameTime = Tick().GameTime
                };
                draw(context);
                // The target is unbound before its pixels are read back.
                device.SetRenderTarget(null);
                var pixels = new Color[target.Width * target.Height];
                target.GetData(pixels);
                return pixels;
            });
        }

        public static SpriteFont Font()
        {
            var texture = Texture(8, 8);
            // Characters 32 through 126, the printable ASCII range, each drawn from the same 6 × 8
            // region of a white texture.
            var characters = Enumerable.Range(32, 95).Select(c => (char)c).ToList();
            var glyphs = characters.Select(c => new Rectangle(0, 0, 6, 8)).ToList();
            var cropping = characters.Select(c => new Rectangle(0, 0, 6, 8)).ToList();
            // Each kerning entry gives no left bearing, 6 pixels of width and 1 pixel after, so
            // every character advances 7 pixels; lines are 10 pixels apart, and unknown characters
            // fall back to '?'.
            var kerning = characters.Select(c => new Vector3(0, 6, 1)).ToList();
            return new SpriteFont(texture, glyphs, cropping, characters, 10, 0, kerning, '?');
        }
    }
}
