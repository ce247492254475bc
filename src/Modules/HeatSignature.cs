/*
 * Models a module's temperature, which rises toward a ceiling while the module is worked and falls
 * back toward zero otherwise. A caller requests heating for one frame by calling WarmUp before
 * Update. Update then moves the temperature and clears the request, so heating continues only
 * while WarmUp keeps being called each frame. CoolDown subtracts a fixed amount at once.
 */
using Ralvero.Common;
using Microsoft.Xna.Framework.Content;

namespace PewEngine.Modules
{
    public class HeatSignature : CommonObject, IContextUpdatable, IDeepCloneable
    {
        public float CoolingCoefficient { get; set; }

        public float HeatingCoefficient { get; set; }

        private float temperature;

        [ContentSerializerIgnore]
        public float Temperature
        {
            get { return temperature; }

            // The setter clamps at zero, so a CoolDown by a large amount leaves the temperature at
            // 0, never below.
            private set
            {
                temperature = value;

                if (temperature < 0)
                {
                    temperature = 0;
                }
            }
        }

        public float TemperatureMax { get; set; }

        public bool Enabled { get; private set; }

        /// <summary>
        /// Heating request for the current frame; WarmUp sets it and the end of each Update clears
        /// it.
        /// </summary>
        private bool isHeating;

        private bool wasHeating;

        public HeatSignature()
        {
            Enabled = true;
        }

        public void WarmUp()
        {
            isHeating = true;
        }

        public void CoolDown(float temperature)
        {
            Temperature -= temperature;
        }

        public void Update(UpdateContext context)
        {
            if (isHeating)
            {
                // Heating closes a fraction of the gap to TemperatureMax per second. With
                // TemperatureMax 100, temperature 0, HeatingCoefficient 2 and a 0.016 s frame, the
                // temperature rises by 3.2.
                Temperature = Temperature + (TemperatureMax - Temperature) * HeatingCoefficient * (float)context.GameTime.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                // Cooling removes a share of the current temperature, so it decays toward zero: 50
                // with CoolingCoefficient 1 over 0.5 s drops to 25.
                Temperature = Temperature - Temperature * CoolingCoefficient * (float)context.GameTime.ElapsedGameTime.TotalSeconds;
            }

            // wasHeating records whether the frame just processed was heating, and then the
            // request is cleared.
            wasHeating = isHeating;
            isHeating = false;
        }

        public virtual object Clone()
        {
            return new HeatSignature
                   {
                       CoolingCoefficient = CoolingCoefficient,
                       Enabled = Enabled,
                       HeatingCoefficient = HeatingCoefficient,
                       Name = Name,
                       Temperature = Temperature,
                       TemperatureMax = TemperatureMax,
                       isHeating = isHeating,
                       wasHeating = wasHeating
                   };
        }
    }
}
