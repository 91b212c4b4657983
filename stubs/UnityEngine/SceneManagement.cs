// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene): scenes are build methods the host registers by build index.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly int m_BuildIndex;

        internal Scene(int buildIndex)
        {
            m_BuildIndex = buildIndex;
        }

        public int buildIndex
        {
            get { return m_BuildIndex; }
        }
    }

    public static class SceneManager
    {
        private sealed class PendingLoad
        {
            public int BuildIndex;
            public int DueFrame;
            public AsyncOperation Operation;
        }

        private static readonly Dictionary<int, Action> s_Scenes = new Dictionary<int, Action>();
        private static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
        private static Scene s_Active = new Scene(-1);

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        // Host API: the method that builds the scene with this build index.
        public static void Register(int buildIndex, Action build)
        {
            s_Scenes[buildIndex] = build;
        }

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        // At the end of the current frame; at once when no frame is running.
        public static void LoadScene(int sceneBuildIndex)
        {
            if (!CheckRegistered(sceneBuildIndex))
            {
                return;
            }
            if (Host.s_InFrame)
            {
                s_Pending.Add(new PendingLoad { BuildIndex = sceneBuildIndex, DueFrame = Time.s_FrameCount });
            }
            else
            {
                Load(sceneBuildIndex);
            }
        }

        // Completes at the end of the frame after the request.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (!CheckRegistered(sceneBuildIndex))
            {
                return null;
            }
            // Progress stands at 0.9 from the start and the load completes at the end of the next
            // frame, while Unity's progress rises as the scene loads.
            AsyncOperation operation = new AsyncOperation { m_Progress = 0.9f };
            s_Pending.Add(new PendingLoad { BuildIndex = sceneBuildIndex, DueFrame = Time.s_FrameCount + 1, Operation = operation });
            return operation;
        }

        private static bool CheckRegistered(int buildIndex)
        {
            if (s_Scenes.ContainsKey(buildIndex))
            {
                return true;
            }
            Debug.LogError("Scene with build index: " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        internal static void ProcessPendingLoads()
        {
            PendingLoad[] due = s_Pending.Where(p => p.DueFrame <= Time.s_FrameCount).ToArray();
            s_Pending.RemoveAll(p => p.DueFrame <= Time.s_FrameCount);
            foreach (PendingLoad load in due)
            {
                Load(load.BuildIndex);
                if (load.Operation != null)
                {
                    load.Operation.m_Progress = 1f;
                    load.Operation.m_IsDone = true;
                }
            }
        }

        private static void Load(int buildIndex)
        {
            Action build = s_Scenes[buildIndex];
            foreach (GameObject root in Host.s_Objects.Where(g => g.transform.m_Parent == null && !g.m_DontDestroyOnLoad).ToArray())
            {
                Host.DestroyNow(root, true);
            }
            Scene previous = s_Active;
            s_Active = new Scene(buildIndex);
            Host.s_Building = true;
            try
            {
                build();
            }
            catch (Exception ex)
            {
                Host.ReportException(ex);
            }
            finally
            {
                Host.s_Building = false;
            }
            Host.WakeHeld();
            UnityAction<Scene, Scene> handler = activeSceneChanged;
            if (handler != null)
            {
                try
                {
                    handler(previous, s_Active);
                }
                catch (Exception ex)
                {
                    Host.ReportException(ex);
                }
            }
        }

        internal static void Clear()
        {
            s_Scenes.Clear();
            s_Pending.Clear();
            s_Active = new Scene(-1);
        }
    }
}
