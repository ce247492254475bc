// Replaces the maker's common library (Ralvero.Common), which no registry serves: a small working
// stand-in written from PewEngine's calls.
using Microsoft.Xna.Framework.Audio;

namespace Ralvero.Common.Asset
{
    /// <summary>
    /// A sound effect with one playing instance of its own.
    /// </summary>
    public class Sound : CommonObject, IDeepCloneable
    {
        private readonly SoundEffect effect;

        private SoundEffectInstance instance;

        public Sound(SoundEffect effect)
        {
            this.effect = effect;
        }

        public bool IsPlaying
        {
            get { return this.instance != null && this.instance.State == SoundState.Playing; }
        }

        /// <summary>
        /// Plays the sound from its start.
        /// </summary>
        public void Play()
        {
            if (this.instance == null)
            {
                this.instance = this.effect.CreateInstance();
            }

            this.instance.Stop();
            this.instance.Play();
        }

        /// <summary>
        /// A copy over the same effect, with its own instance.
        /// </summary>
        public object Clone()
        {
            return new Sound(this.effect) { Name = this.Name };
        }
    }
}
