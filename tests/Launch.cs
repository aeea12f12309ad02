// Shared by the tests: each test starts the host afresh with its own saved-progress file.
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class Launch : IDisposable
    {
        protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

        protected Launch()
        {
            Debug.writer = TextWriter.Null;
        }

        /// <summary>Launches the host; the saved values given are on disk before it starts.</summary>
        protected void Start(params (string key, int value)[] saved)
        {
            if (saved.Length > 0)
            {
                File.WriteAllLines(prefsPath, Array.ConvertAll(saved, s => s.key + "=" + s.value));
            }
            Driver.Launch(prefsPath);
        }

        public void Dispose()
        {
            Assert.Equal(0, EngineLoop.errorCount);
            File.Delete(prefsPath);
        }
    }
}
