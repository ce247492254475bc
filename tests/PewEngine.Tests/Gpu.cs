using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PewEngine.Tests
{
    /// <summary>
    /// One hidden game window for the whole run. MonoGame's OpenGL device answers only on the thread
    /// that made it, so all graphics work is handed to that thread.
    /// </summary>
    public static class Gpu
    {
        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();

        private static Game game;

        static Gpu()
        {
            Game created = null;

            // The thread must not touch this class's statics before this constructor has run.
            using (var ready = new ManualResetEventSlim())
            {
                var thread = new Thread(() =>
                {
                    created = new Game();
                    new GraphicsDeviceManager(created);
                    created.RunOneFrame();
                    ready.Set();

                    foreach (var action in Work.GetConsumingEnumerable())
                    {
                        action();
                    }
                });
                thread.IsBackground = true;
                thread.Start();
                ready.Wait();
            }

            game = created;
        }

        public static GraphicsDevice Device
        {
            get { return game.GraphicsDevice; }
        }

        public static T Run<T>(Func<T> work)
        {
            T result = default(T);
            ExceptionDispatchInfo error = null;

            using (var done = new ManualResetEventSlim())
            {
                Work.Add(() =>
                {
                    try
                    {
                        result = work();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }

                    done.Set();
                });
                done.Wait();
            }

            error?.Throw();
            return result;
        }
    }
}
