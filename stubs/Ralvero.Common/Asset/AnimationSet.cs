// Replaces the maker's common library (Ralvero.Common), which no registry serves: a small working
// stand-in written from PewEngine's calls.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ralvero.Common.Asset
{
    /// <summary>
    /// One named animation: a strip of equally wide frames in one texture.
    /// </summary>
    public class AnimatedSprite : CommonObject
    {
        public Texture2D Texture { get; set; }

        public int FrameCount { get; set; } = 1;

        /// <summary>
        /// Milliseconds each frame is shown.
        /// </summary>
        public int FrameTime { get; set; } = 100;

        public bool Loop { get; set; }

        public Rectangle GetFrame(int frame)
        {
            int width = this.Texture.Width / this.FrameCount;
            return new Rectangle(frame * width, 0, width, this.Texture.Height);
        }
    }

    /// <summary>
    /// Named animations played one after another, as they were queued. The first animation plays
    /// from the start; a finished animation that does not loop draws nothing.
    /// </summary>
    public class AnimationSet : CommonObject, ISprite, IDeepCloneable
    {
        private Queue<string> queue = new Queue<string>();

        private AnimatedSprite current;

        private int frame;

        private double frameElapsed;

        public List<AnimatedSprite> AnimatedSpritePool { get; set; } = new List<AnimatedSprite>();

        public Vector2 Position { get; set; }

        public float Rotation { get; set; }

        /// <summary>
        /// True once an animation that does not loop has shown its last frame and nothing is queued.
        /// </summary>
        public bool IsFinished { get; private set; }

        public Rectangle Bounds
        {
            get
            {
                AnimatedSprite animation = this.Current;
                return animation == null ? Rectangle.Empty : animation.GetFrame(0);
            }
        }

        private AnimatedSprite Current
        {
            get
            {
                if (this.current == null && this.AnimatedSpritePool.Count > 0)
                {
                    this.current = this.AnimatedSpritePool[0];
                }

                return this.current;
            }
        }

        /// <summary>
        /// Plays the animation after the current one; at once when nothing is playing.
        /// </summary>
        public void QueueAnimation(string name)
        {
            this.QueueAnimation(name, this.IsFinished);
        }

        /// <summary>
        /// Plays the animation at once, dropping the queue, when <paramref name="immediately"/> is set;
        /// otherwise after the current one.
        /// </summary>
        public void QueueAnimation(string name, bool immediately)
        {
            if (immediately)
            {
                this.queue.Clear();
                this.Start(name);
            }
            else
            {
                this.queue.Enqueue(name);
            }
        }

        /// <summary>
        /// Advances the animation by the context's game time and draws its frame centred on the
        /// position.
        /// </summary>
        public void Draw(DrawContext context)
        {
            AnimatedSprite animation = this.Current;

            if (animation == null || this.IsFinished)
            {
                return;
            }

            Rectangle source = animation.GetFrame(this.frame);
            context.SpriteBatch.Draw(animation.Texture, this.Position, source, Color.White, this.Rotation, new Vector2(source.Width / 2f, source.Height / 2f), 1f, SpriteEffects.None, 0f);

            if (context.GameTime != null)
            {
                this.Advance(context.GameTime.ElapsedGameTime.TotalMilliseconds);
            }
        }

        private void Advance(double milliseconds)
        {
            this.frameElapsed += milliseconds;

            while (!this.IsFinished && this.frameElapsed >= this.current.FrameTime)
            {
                this.frameElapsed -= this.current.FrameTime;
                this.frame++;

                if (this.frame < this.current.FrameCount)
                {
                    continue;
                }

                if (this.queue.Count > 0)
                {
                    this.Start(this.queue.Dequeue());
                }
                else if (this.current.Loop)
                {
                    this.frame = 0;
                }
                else
                {
                    this.frame = this.current.FrameCount - 1;
                    this.IsFinished = true;
                }
            }
        }

        private void Start(string name)
        {
            this.current = this.AnimatedSpritePool.Find(animation => animation.Name == name);
            this.frame = 0;
            this.frameElapsed = 0;
            this.IsFinished = this.current == null;
        }

        /// <summary>
        /// A copy with its own playing state and queue; the animations themselves are shared.
        /// </summary>
        public object Clone()
        {
            var clone = (AnimationSet)this.MemberwiseClone();
            clone.AnimatedSpritePool = new List<AnimatedSprite>(this.AnimatedSpritePool);
            clone.queue = new Queue<string>(this.queue);
            return clone;
        }
    }
}
