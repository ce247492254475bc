using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using PewEngine.Computers;
using PewEngine.Modules;
using PewEngine.Modules.Engines;
using PewEngine.Modules.Equipment;
using PewEngine.Modules.Weapons;
using PewEngine.Projectiles;
using PewEngine.Universe;
using PewEngine.Universe.Economy;

namespace PewEngine.Ships
{
    /// <summary>
    /// Represents a spaceship which is controlled by a player.
    /// </summary>
    public class Ship : MovingActor<AnimationSet>, IPoolableActor, ICollisionActor, IContextDrawable, IContextUpdatable, IStoreItem
    {
        private int fuel;

        #region Jump mechanics

        [ContentSerializerIgnore]
        public SystemLocation JumpToLocation;

        [ContentSerializerIgnore]
        private int jumpCountdown; // in milliseconds

        #endregion

        #region Attributes

        /// <summary>
        /// Maximum hull life/energy of this ship.
        /// </summary>
        public float HullMax { get; set; }

        /// <summary>
        /// Hull life/energy currently remaining.
        /// </summary>
        [ContentSerializerIgnore]
        public float HullRemaining { get; set; }

        /// <summary>
        /// Total mass of this object, including all modules.
        /// </summary>
        public override int MassTotal
        {
            get
            {
                // Every occupied mount counts, including disabled modules, unlike the capacity and
                // thrust totals, which use only active modules.
                int total = MountPoints.Where(x => x.IsOccupied).Sum(x => x.Module.MassTotal);

                return base.MassTotal + total;
            }
        }

        /// <summary>
        /// The <see cref="Level"/> this ship is currently in.
        /// </summary>
        [ContentSerializerIgnore]
        [Obsolete]
        public Level Level { get; set; }

        /// <summary>
        /// The <see cref="SystemLocation"/> this ship is currently in.
        /// </summary>
        [ContentSerializerIgnore]
        public SystemLocation Location { get; set; }

        /// <summary>
        /// The on-board computer of the ship.
        /// </summary>
        [ContentSerializerIgnore]
        public Computer Computer { get; set; }

        /// <summary>
        /// Price of the Ship.
        /// </summary>
        public int Price { get; set; }

        /// <summary>
        /// The technological level [1-n] of this object. Higher is more advanced.
        /// </summary>
        public int TechLevel { get; set; }

        /// <summary>
        /// Quantity of crew members required to operate the ship.
        /// </summary>
        public int CrewRequirement { get; set; }

        #endregion

        #region Drawing and interaction

        /// <summary>
        /// Ship (store) description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// <see cref="Asset{Sprite}"/> to draw in a store or other low-zoom context.
        /// </summary>
        public Asset<Sprite> InventorySprite { get; set; }

        /// <summary>
        /// <see cref="Asset{Sprite}"/> to draw in the mount point management view.
        /// </summary>
        public Asset<Sprite> MountPointSprite { get; set; }

        #endregion

        #region MountPoints

        /// <summary>
        /// List of <see cref="MountPoint"/> objects.
        /// </summary>
        public List<MountPoint> MountPoints { get; set; }

        #endregion

        #region Cargo related attributes

        public bool HasCargoBay { get; set; }

        public int CargoCapacity { get; set; }

        /// <summary>
        /// Total ship cargo capacity. Includes all cargo equipment.
        /// </summary>
        public int CargoCapacityTotal
        {
            get { return CargoCapacity + GetActiveModules<ExtensionCargo>().Sum(x => x.Capacity); }
        }

        /// <summary>
        /// The amount of free space for goods in the ships cargo bay.
        /// </summary>
        [ContentSerializerIgnore]
        public int CargoCapacityAvailable
        {
            // Each Goods entry uses one unit of space. The result can go negative if a cargo
            // extension is disabled while the bay is full.
            get { return CargoCapacityTotal - Cargo.Count; }
        }

        #endregion

        #region Cargo

        [ContentSerializerIgnore]
        protected List<Goods> Cargo { get; set; } 

        #endregion

        #region Fuel related attributes

        /// <summary>
        /// Amount of remaining fuel in this ship. A number equal to zero means no fuel left.
        /// </summary>
        [ContentSerializerIgnore]
        public int Fuel
        {
            get
            {
                // Clamping happens on read, so fuel drops when capacity shrinks, for example when
                // an ExtensionFuel module is disabled. With FuelCapacity 100 and an extension of
                // 50, a full 150 becomes 100 once the extension is disabled, and the lost fuel is
                // not restored when it is enabled again.
                if (fuel > FuelCapacityTotal)
                {
                    fuel = FuelCapacityTotal;
                }

                return fuel;
            }
        }

        public int FuelCapacity { get; set; }

        /// <summary>
        /// The total amount of fuel that this ship can contain.
        /// </summary>
        public int FuelCapacityTotal
        {
            get { return FuelCapacity + GetActiveModules<ExtensionFuel>().Sum(x => x.Capacity); }
        }

        /// <summary>
        /// The amount of free space for fuel in the ships fuel intake.
        /// </summary>
        [ContentSerializerIgnore]
        public int FuelCapacityAvailable
        {
            get { return FuelCapacityTotal - Fuel; }
        }

        #endregion

        #region Thruster/propulsion

        /// <summary>
        /// The total primary thruster power for the ship, including modules thruster power.
        /// </summary>
        public float TotalThrusterPower
        {
            get
            {
                float totalThrust = ThrusterPower;
                GetActiveModules<Engine>().ForEach(e => totalThrust += e.ThrusterPower);

                return totalThrust;
            }
        }

        /// <summary>
        /// The jump range of the ship, inversely proportional to its total mass.
        /// </summary>
        public float JumpRange
        {
            // A mass of 2000 gives a range of 5.0. Because the divisor is int and the constant is
            // float, a total mass of zero gives infinity rather than an exception.
            get { return 10000f/MassTotal; }
        }

        #endregion

        #region Power

        /// <summary>
        /// Total maximum power of attached <see cref="Generator"/> modules.
        /// </summary>
        public float PowerMax
        {
            get
            {
                return GetActiveModules<Generator>().Sum(x => x.PowerMax);
            }
        }

        /// <summary>
        /// Total available power from all attached <see cref="Generator"/> modules.
        /// </summary>
        public float PowerAvailable
        {
            get { return GetActiveModules<Generator>().Sum(x => x.PowerAvailable); }
        }

        #endregion

        #region Temperatures

        /// <summary>
        /// Gets the current temperature of the ship, measured in Celsius.
        /// </summary>
        [ContentSerializerIgnore]
        public float Temperature
        {
            get
            {
                // This is a sum of module temperatures, not an average. Two engines at 40 each
                // report 80.
                return MountPoints
                           .FindAll(x => x.IsOccupied && x.Module is ITemperatureModule)
                           .Sum(y => (y.Module as ITemperatureModule).Heat.Temperature);
            }
        } 

        #endregion

        #region Other attributes

        [ContentSerializerIgnore]
        public IShipController Controller { get; set; }

        /// <summary>
        /// An animated explosion to be shown when the ship is destroyed.
        /// </summary>
        public ActorCluster ExplosionCluster { get; set; }

        /// <summary>
        /// Stats and description as string. Prints each value on a new line.
        /// </summary>
        [ContentSerializerIgnore]
        public StringBuilder StatsAndDescription
        {
            get
            {
                StringBuilder output = new StringBuilder();
                // The name line uses Environment.NewLine, matching the AppendLine calls that
                // follow.
                output.Append(Name + Environment.NewLine);
                output.AppendLine("Price: " + Price.ToString("N0"));
                output.AppendLine("Mass: " + MassTotal.ToString("N0"));
                output.AppendLine("Hull: " + HullMax.ToString("N0"));
                output.AppendLine("Fuel: " + FuelCapacityTotal.ToString("N0"));
                output.AppendLine("Cargo: " + CargoCapacityTotal.ToString("N0"));
                // This shows the hull's own ThrusterPower, not TotalThrusterPower with engines.
                output.AppendLine("Thrust: " + ThrusterPower.ToString("N0"));
                output.AppendLine("Range: " + JumpRange.ToString("N2"));
                output.AppendLine("Rot. thrusters: " + RotationSpeed.ToString("N2"));
                output.AppendLine("Cargo bay: " + HasCargoBay);
                output.AppendLine();
                output.AppendLine(Description);

                return output;
            }
        }

        #endregion

        public Ship()
        {
            Cargo = new List<Goods>();
            MountPoints = new List<MountPoint>();
            // The computer is created with this ship as its owner and is never replaced by Clone.
            Computer = new Computer(this);
        }

        /// <summary>
        /// Initializes this <see cref="Ship"/> and sets it to a known and safe state.
        /// </summary>
        public void Initialize()
        {
            Enabled = true;
            // Hull and fuel are filled after modules are mounted, so extension capacity is
            // included. Each mount gets its own sprite copy, so outlines do not share state.
            Visible = true;

            HullRemaining = HullMax;
            fuel = FuelCapacityTotal;

            // Set mount point sprite.
            MountPoints.ForEach(mp => { mp.MountPointOutline = MountPointSprite.AssetContainer.Clone() as Sprite; });
        }

        /// <summary>
        /// Initializes a jump procedure that takes some time to complete.
        /// </summary>
        /// <param name="location">Destination location.</param>
        public void InitializeJump(SystemLocation location)
        {
            var engines = GetActiveModules<Engine>();

            // With no enabled engine, or a destination equal to the current location, nothing
            // changes and any pending countdown is left as it is.
            if (engines.Count > 0 && location != Location)
            {
                // Set the jump countdown to the mean jump charge time of the active engines.
                jumpCountdown = Convert.ToInt32(engines.Average(e => e.JumpChargeTime));

                // We're recharging so let's set a destination location to put us in later.
                JumpToLocation = location;
            }
        }

        /// <summary>
        /// Abort a currently pending jump.
        /// </summary>
        public void AbortJump()
        {
            JumpToLocation = null;
            // A negative value keeps Update from counting down or jumping. Clearing JumpToLocation
            // alone would not stop a running countdown.
            jumpCountdown = -1;
        }

        /// <summary>
        /// Jumps this ship to <see cref="JumpToLocation"/> and updates <see cref="Location"/> accordingly. Communicates
        /// this information with the current <see cref="Level"/>.
        /// </summary>
        private void Jump()
        {
            // Reset and activate a new jump point.
            Galaxy.Level.JumpPointPool.GetEnabledActors<JumpPoint>().ForEach(p => { p.Reset(); });
            // All enabled jump points are reset first, so the pool has a free actor here for this
            // ship's departure effect.
            var jp = Galaxy.Level.JumpPointPool.GetFirstAvailableActor<JumpPoint>();
            jp.Activate(this, true);

            // Load destination system.
            Galaxy.Level.Scene.ReloadInitialize(JumpToLocation);
            // Location is set only after the scene is reloaded for JumpToLocation. Code run during
            // the reload still sees the system being left.
            Location = JumpToLocation;

            // AI-controlled ships should be reset before the player jumps into the same system.
            List<Ship> activeShips = Galaxy.Level.ShipPool.GetEnabledActors<Ship>();
            foreach (Ship ship in activeShips)
            {
                // Only AI-driven ships are returned to the pool. The player ship and ships with
                // other controllers keep their state across the jump.
                if (ship.Controller is AIController)
                {
                    ship.Reset();
                }
            }

            // Clean up remaining projectiles.
            Galaxy.Level.ProjectilePool.GetEnabledActors<Projectile>().ForEach(p => { p.Reset(); });
        }

        /// <summary>
        /// Tell all primary weapons that are in Ready state to fire.
        /// </summary>
        public void FirePrimaryWeapons()
        {
            GetActiveModules<Weapon>()
                .FindAll(wpn => wpn.Trigger == WeaponTrigger.Primary)
                .ForEach(weapon =>
                {
                    weapon.Fire();
                });
        }

        /// <summary>
        /// Tell the first secondary weapon with ammo loaded to fire.
        /// </summary>
        public void FireSecondaryWeapons()
        {
            // Only the first matching weapon in mount order fires, even if several secondary
            // weapons have ammo.
            var wpn = GetActiveModules<AmmoWeapon>().Find(a => a.Trigger == WeaponTrigger.Secondary && a.AmmoLoaded > 0);

            if (wpn != null)
            {
                wpn.Fire();
            }
        }

        /// <summary>
        /// Causes a given amount of damage to this ship.
        /// </summary>
        public virtual void TakeDamage(int damage)
        {
            TakeDamage(damage, Vector2.Zero, Damage.ShieldsAndHull);
        }

        /// <summary>
        /// Causes a given amount of damage to this ship, with the position of the hit passed to the shield module.
        /// </summary>
        /// <param name="damage">Amount of damage in raw units.</param>
        /// <param name="hitPosition">Position of hit relative to ship, where ship is 0,0 and +y is the direction it's facing.</param>
        public virtual void TakeDamage(int damage, Vector2 hitPosition)
        {
            TakeDamage(damage, hitPosition, Damage.ShieldsAndHull);
        }

        /// <summary>
        /// Causes a given amount of damage to this ship, with the position of the hit and damage type stated.
        /// </summary>
        /// <param name="damage">Amount of damage in raw units.</param>
        /// <param name="hitPosition">Position of hit relative to ship, where ship is 0,0 and +y is the direction it's facing.</param>
        /// <param name="damageType">Damage type denotes where the damage should be applied.</param>
        public virtual void TakeDamage(int damage, Vector2 hitPosition, Damage damageType)
        {
            if (damage <= 0)
            {
                return;
            }

            float remainingDamage = damage;

            if (damageType == Damage.Shields || damageType == Damage.ShieldsAndHull)
            {
                // Send the damage to the shield modules to deal with.
                GetActiveModules<Shield>().FindAll(shield => shield != null).ForEach(shield => { remainingDamage = shield.TakeDamage(remainingDamage, hitPosition); });
            }
            
            if (damageType == Damage.Hull || damageType == Damage.ShieldsAndHull)
            {
                // With Damage.Shields, any damage the shields let through is discarded and the
                // hull is untouched.
                HullRemaining -= remainingDamage;
            }

            // This check runs for every damage type, so a ship already at or below zero hull is
            // destroyed again by a shields-only hit.
            if (HullRemaining <= 0)
            {
                ExplosionCluster.Activate<ReusableAnimatedActor>(Galaxy.Level.EffectsPool, BoundingBox);

                // Release cargo containers.
                foreach (var good in Cargo)
                {
                    var container = Galaxy.Level.CargoContainerPool.GetFirstAvailableActor<CargoContainer>();

                    // When the container pool is exhausted, the remaining goods are not dropped
                    // into the world.
                    if (container != null)
                    {
                        container.Reset();
                        container.Activate(good, this);
                    }
                }

                // Reset does not restore HullRemaining. Initialize must be called before the ship
                // is reused, or it starts with its depleted hull.
                Reset();
            }
        }

        public virtual void FireThrusters(ThrustDirection direction)
        {
            Vector2 localAcceleration;

            switch (direction)
            {
                case ThrustDirection.Forward:
                    // Local forward is -y. Only forward thrust includes engine modules through
                    // TotalThrusterPower. Backward and strafing use the hull's own ThrusterPower.
                    // A = thrust / mass, so 5000 thrust on a mass of 1000 gives 5 per update.
                    localAcceleration = new Vector2(0, -1*(TotalThrusterPower/MassTotal));
                    
                    // Show thruster graphic(-s).
                    GetActiveModules<Engine>().ForEach(engine =>
                                                           {
                                                               engine.Visible = true;
                                                           });

                    break;

                case ThrustDirection.Backward:
                    localAcceleration = new Vector2(0, 1*(ThrusterPower/MassTotal));
                    break;

                case ThrustDirection.Left:
                    localAcceleration = new Vector2(-1*(ThrusterPower/MassTotal), 0);
                    break;

                case ThrustDirection.Right:
                    localAcceleration = new Vector2(1*(ThrusterPower/MassTotal), 0);
                    break;

                default:
                    localAcceleration = Vector2.Zero;
                    break;
            }

            // This rotates the local thrust vector by the ship's Angle, so "forward" follows the
            // hull's facing.
            Matrix rotMat = Matrix.CreateRotationZ(Angle);
            var globalAcceleration = Vector2.Transform(localAcceleration, rotMat);

            // Acceleration is replaced, not added to. Firing two directions in one update keeps
            // only the last call.
            Acceleration = globalAcceleration;
            Decelerate = false;

            // Activate the inertial dampener so it knows the thrusters where fired this update.
            var dampener = Computer.GetInstalledSoftwareOfType<InertialDampener>().DefaultIfEmpty(null).FirstOrDefault();
            if (dampener != null)
            {
                dampener.ThrustersFiredLastUpdate = true;
            }

            // Let all the heat generating modules calculate new heat values.
            MountPoints
                .FindAll(x => x.IsOccupied && x.Module is Engine)
                .ForEach(y => (y.Module as ITemperatureModule).Heat.WarmUp());
        }

        #region Cargo methods

        /// <summary>
        /// Loads an instance of <see cref="Goods"/> into the <see cref="Ship"/>s cargo bay, if it has enough space available.
        /// </summary>
        /// <param name="goods">The goods to add.</param>
        public void LoadCargo(Goods goods)
        {
            // When the bay is full, the goods are silently ignored. Callers that must know whether
            // loading worked should check CargoCapacityAvailable first.
            if (CargoCapacityAvailable > 0)
            {
                Cargo.Add(goods);
            }
        }

        /// <summary>
        /// Checks if the given instance of <see cref="Goods"/> exists in the <see cref="Ship"/>'s cargo bay,
        /// and if it does, it's removed.
        /// </summary>
        /// <param name="goods">The instance of <see cref="Goods"/> to remove.</param>
        public void UnloadCargo(Goods goods)
        {
            Cargo.Remove(goods);
        }

        #endregion

        #region Fuel methods

        /// <summary>
        /// Adds one unit of fuel to the <see cref="Ship"/>.
        /// </summary>
        public void LoadFuel()
        {
            // There is no capacity check here. The Fuel getter clamps the excess the next time
            // fuel is read.
            fuel++;
        }

        /// <summary>
        /// Remove one unit of fuel from the <see cref="Ship"/>.
        /// </summary>
        public void UnloadFuel()
        {
            // There is no floor here, so the backing field can go below zero.
            fuel--;
        }

        #endregion

        #region IContextDrawable and IContextUpdatable members.
        public override void Update(UpdateContext context)
        {
            if (Enabled)
            {
                base.Update(context);

                // Update controller logic.
                if (Controller != null)
                {
                    Controller.Update(context);
                }

                // Update each modules logic.
                MountPoints.ForEach(module => module.Update(context));
                
                // Handle software and other on-board computer functions.
                Computer.Update(context);

                // Time check for jump calculation.
                if (jumpCountdown > 0)
                {
                    jumpCountdown -= (int)context.GameTime.ElapsedGameTime.TotalMilliseconds;

                    if (jumpCountdown <= 0)
                    {
                        Jump();
                    }
                }
            }
        }

        public override void Draw(DrawContext context)
        {
            if (Visible)
            {
                base.Draw(context);

                // Draw each modules sprite.
                MountPoints.ForEach(module => module.Draw(context));
            }
        }

        #endregion

        #region ICollisionActor members

        /// <summary>
        /// Detects collision with the given target. Only returns true if colliding per-pixel.
        /// </summary>
        /// <param name="target">The target to check collision with.</param>
        /// <param name="accuracy">How accurate the calculations of the collision should be.</param>
        /// <param name="position">Absolute position in the world where the collision occured. (point contact only)</param>
        /// <returns>True if the two actors is colliding.</returns>
        public override bool CollidesWith(ICollisionActor target, CollisionAccuracy accuracy, out Vector2 position)
        {
            // Skip the case of this ship colliding with a projectile from the mounts it's firing from.
            if (target is Projectile && (target as Projectile).ParentWeapon != null && (target as Projectile).ParentWeapon.ParentMount != null && (target as Projectile).ParentWeapon.ParentMount.ParentShip != null && (target as Projectile).ParentWeapon.ParentMount.ParentShip == this)
            {
                position = Vector2.Zero;
                return false;
            }

            return base.CollidesWith(target, accuracy, out position);
        }

        public override void CollisionOccured(Vector2 collisionPosition, ICollisionActor target)
        {
            base.CollisionOccured(collisionPosition, target);

            if (HasCargoBay && target is CargoContainer)
            {
                CargoContainer container = target as CargoContainer;

                // Make sure we still have capacity left for collected goods.
                if (CargoCapacityAvailable > 0)
                {
                    LoadCargo(container.Goods);
                    container.Reset();
                }
            }
        }

        #endregion

        #region Module method

        /// <summary>
        /// Gets a list of all active <see cref="Module"/> with the given type.
        /// </summary>
        /// <typeparam name="T">Type of <see cref="Module"/> to search for.</typeparam>
        /// <returns>List of containing type of <see cref="Module"/>.</returns>
        public List<T> GetActiveModules<T>() where T : Module
        {
            List<T> modules = new List<T>();

            // Only occupied mounts with enabled modules count. The result follows MountPoints
            // order, which also decides firing and shield order.
            MountPoints
                .FindAll(module => module.IsOccupied && module.Module.Enabled)
                .FindAll(module => module.Module is T)
                .ForEach(mount => { modules.Add(mount.Module as T); });

            return modules;
        }

        /// <summary>
        /// Gets a list of all <see cref="Module"/> (active or disabled) with the given type.
        /// </summary>
        /// <typeparam name="T">Type of <see cref="Module"/> to search for.</typeparam>
        /// <returns>List of containing type of <see cref="Module"/>.</returns>
        public List<T> GetAllModules<T>() where T : Module
        {
            List<T> modules = new List<T>();

            MountPoints
                .FindAll(module => module.IsOccupied && module.Module is T)
                .ForEach(mount => { modules.Add(mount.Module as T); });

            return modules;
        }

        #endregion

        /// <summary>
        /// Gets the number of instances of a specific <see cref="Goods"/>.
        /// </summary>
        /// <param name="goods">The instance to search for.</param>
        /// <returns>The number of instances found.</returns>
        public int GetGoodsCargoAmount(Goods goods)
        {
            // Matching uses ==, so the count depends on how Goods defines equality.
            return Cargo.FindAll(g => g == goods).Count;
        }

        /// <summary>
        /// Resets this <see cref="Ship"/> state so it can be reused later.
        /// </summary>
        public void Reset()
        {
            Acceleration = Vector2.Zero;
            Position = Vector2.Zero;
            Enabled = false;
            Visible = false;
            Velocity = Vector2.Zero;
            Angle = 0;
            Deceleration = Vector2.Zero;
            Cargo.Clear();
            // Fuel is refilled using the current modules. Cargo is emptied, but modules and
            // software stay installed.
            fuel = FuelCapacityTotal;
            Computer.GetInstalledSoftware().ForEach(software => { software.Visible = false; });
        }

        /// <summary>
        /// Attaches a human controller to this instance.
        /// </summary>
        /// <param name="keyBindings"></param>
        public void AttachHumanController(List<KeyBinding> keyBindings)
        {
            HumanController controller = new HumanController(this);
            controller.KeyBindings = keyBindings;

            Controller = controller;
        }

        /// <summary>
        /// Attaches an artificial intelligence controller to this instance.
        /// </summary>
        public void AttachAIController()
        {
            AIController controller = new AIController(this);

            Controller = controller;
        }

        #region IDeepCloneable members

        public object Clone()
        {
            var target = new Ship();

            #region base copy

            target.Name = Name;
            target.Description = Description;
            target.TechLevel = TechLevel;
            target.CrewRequirement = CrewRequirement;
            target.Enabled = Enabled;
            target.Visible = Visible;
            target.Position = Position;
            target.Angle = Angle;
            target.Sprites = Sprites.Clone() as Asset<AnimationSet>;
            target.Acceleration = Acceleration;
            target.Velocity = Velocity;
            target.MaxSpeed = MaxSpeed;
            target.Mass = Mass;
            target.Decelerate = Decelerate;
            target.HullMax = HullMax;
            target.HullRemaining = HullRemaining;
            target.CargoCapacity = CargoCapacity;
            target.FuelCapacity = FuelCapacity;
            // The backing field is copied directly. Reading Fuel here would clamp against the
            // source's modules.
            target.fuel = this.fuel;
            target.HasCargoBay = HasCargoBay;
            target.ThrusterPower = ThrusterPower;
            target.RotationSpeed = RotationSpeed;
            target.InventorySprite = InventorySprite.Clone() as Asset<Sprite>;
            target.MountPointSprite = MountPointSprite.Clone() as Asset<Sprite>; 

            #endregion

            // Mount points are cloned and re-parented before cargo is loaded. LoadCargo then
            // checks capacity against the clone's own extensions.
            foreach (var mount in MountPoints)
            {
                MountPoint mp = mount.Clone() as MountPoint;
                mp.ParentShip = target;
                target.MountPoints.Add(mp);
            }

            foreach (var software in Computer.GetInstalledSoftware())
            {
                target.Computer.InstallSoftware(software.Clone() as Software);
            }

            foreach (var goods in Cargo)
            {
                // Cargo goes through LoadCargo, so a clone with less capacity keeps only what
                // fits. The Goods instances themselves are shared with the original.
                target.LoadCargo(goods);
            }

            target.Price = Price;
            target.ClampToScreen = ClampToScreen;
            target.ExplosionCluster = ExplosionCluster.Clone() as ActorCluster;
            
            // Controller does not need to be clones.
            if (Controller is AIController)
            {
                target.AttachAIController();
            }

            if (Sound != null)
            {
                target.Sound = Sound.Clone() as Asset<Sound>;
            }

            return target;
        }

        #endregion
    }
}
