using System;
using System.Threading;
using UnityEngine.SceneManagement;

namespace MINELIX.LanguageArts.Example
{
    /// <summary>
    /// Does what Unity does when it starts the game: loads the scene, then runs frames about 60
    /// times a second until the input ends with nothing left running, or the game quits.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Terminal terminal = GameScene.Build();
            var reader = new Thread(terminal.ReadInput) { IsBackground = true };
            reader.Start();
            SceneHost.StartScene();
            while (!SceneHost.IsQuitRequested)
            {
                SceneHost.RunFrame();
                terminal.PrintNewDialog();
                if (terminal.IsInputFinished && !SceneHost.IsAnyCoroutineRunning)
                {
                    break;
                }
                Thread.Sleep(16);
            }
        }
    }
}
