using System;
using System.Collections.Generic;
using System.Linq;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Ralvero.Common.Camera;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using PewEngine.Ships;
using PewEngine.Universe.Economy;

namespace PewEngine.Universe
{
	/// <summary>
	/// Main galaxy star
	/// </summary>
	public class Star : Actor<AnimationSet>, IDeepCloneable, IParallaxable
	{
		private const int MaxSatellites = 10;

		[ContentSerializerIgnore]
		private bool Generated { get; set; }

		/// <summary>
		/// The mass in kilograms
		/// </summary>
		public double Mass { get; set; }

		/// <summary>
		/// The radius in meters
		/// </summary>
		public double Radius { get; set; }

		/// <summary>
		/// The surface temperature in Kelvins
		/// </summary>
		public int Temperature { get; set; }

		/// <summary>
		/// The spectral class for the star
		/// </summary>
		public StarClass Type { get; set; }

		/// <summary>
		/// The parent system this star belongs to
		/// </summary>
		public StarSystem System { get; set; }

		private Random Rnd { get; set; }
		public int UniqueId { get; set; }
		
		public List<Planet> Satellites { get; set; }

		public override void Update(UpdateContext context)
		{
			base.Update(context);
		}

		public override void Draw(DrawContext context)
		{
			base.Draw(context);
		}
		
		public static Star CreateStar(StarSystem system)
		{
			var star = new Star();

			star.System = system;
			star.Generated = true;
			star.UniqueId = star.System.UniqueId;
			// Seeded with the system's id, so the star's class, size and temperature repeat for
			// the same system.
			star.Rnd = new Random(star.UniqueId);
			
			star.CalculateAndSetSizeAndMass();
			star.CalculateAndSetSurfaceTemperature();
			star.CreatePlanets(system);
			star.Enabled = true;
			star.Visible = true;

			return star;
		}

		private void CreatePlanets(StarSystem system)
		{
			// Planet count is drawn from the system's generator, 0 to 9, and the capacity then
			// acts as the loop bound.
			Satellites = new List<Planet>(system.Rnd.Next(0, MaxSatellites));
			for (int i = 0; i < Satellites.Capacity; i++)
			{
				var planet = Planet.CreatePlanet(this);
				Satellites.Add(planet);
			}
		}
		
		private void CalculateAndSetSizeAndMass()
		{
			Type = StarClassification.GetRandomType(Rnd);
			var specs = StarClassification.GetStarTypeClassification(Type);
			
			// NextDouble is in [0, 1), so mass and radius stay within [min, max) for the chosen
			// class.
			Mass = Rnd.NextDouble() * (specs.MassMax - specs.MassMin) + specs.MassMin; // Range needs: min <= x < max
			Radius = Rnd.NextDouble() * (specs.RadiusMax - specs.RadiusMin) + specs.RadiusMin;
		}

		private void CalculateAndSetSurfaceTemperature()
		{
			var specs = StarClassification.GetStarTypeClassification(Type);
			Temperature = Rnd.Next(specs.TempMin, specs.TempMax);
		}

		public override void CollisionOccured(Vector2 collisionPosition, ICollisionActor target)
		{
			base.CollisionOccured(collisionPosition, target);

			if (target is Ship)
			{
				// The squared half-width is compared with the squared distance, avoiding a square
				// root.
				int maxDistance = (BoundingBox.Width / 2) * (BoundingBox.Width / 2); //get pyth
				var ship = (target as Ship);
				var posDelta = Position - ship.Position; //dist from star to ship
				// 1 at the star's centre, 0 at half the bounding-box width, and negative beyond
				// it.
				float distanceModifier = 1 - (posDelta.LengthSquared() / maxDistance); //0 - 1, weak - strong
				// Cubing the modifier makes damage fall off sharply away from the centre; e.g. a
				// modifier of 0.5 on 5800 K gives 725.
				float damage = Temperature * distanceModifier * distanceModifier * distanceModifier; //temperature heavily affects damage
				
				// Past half the width the cube goes negative, so damage is clamped to zero rather
				// than healing the ship.
				if (damage < 0)
				{
					damage = 0;
				}
				
				ship.TakeDamage((int)damage, collisionPosition); //damage the ship
			}
			if (target is CargoContainer)
			{
				var cargo = target as CargoContainer;
				// Cargo that hits the star is reset instead of damaged.
				cargo.Reset();
			}
		}
	}
}
