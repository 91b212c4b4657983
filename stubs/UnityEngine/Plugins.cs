// Stand-in for Unity's bridges to the phone and the web: AndroidJavaObject/AndroidJavaClass (calls logged, answers set by the host) and WWW (a real HTTP GET).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // Host API: what the phone answers, by method (or static field) name.
        public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();

        private readonly string m_ClassName;

        /// <summary>
        /// The arguments are ignored here, while Unity passes them to the Java constructor.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Answer<object>(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Answer<T>(fieldName, new object[0]);
        }

        public override string ToString()
        {
            return m_ClassName;
        }

        /// <summary>
        /// The answer is looked up by name alone, whatever the class or arguments, and the call is
        /// logged, while Unity calls into Java.
        /// </summary>
        private T Answer<T>(string name, object[] args)
        {
            string arguments = string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a.ToString()).ToArray());
            Debug.Write("AndroidJavaObject " + m_ClassName + "." + name + "(" + arguments + ")");
            object answer;
            lock (Answers)
            {
                Answers.TryGetValue(name, out answer);
            }
            if (answer is T)
            {
                return (T)answer;
            }
            if (answer == null)
            {
                if (typeof(T) == typeof(AndroidJavaObject))
                {
                    return (T)(object)new AndroidJavaObject(m_ClassName);
                }
                return default(T);
            }
            return (T)Convert.ChangeType(answer, typeof(T));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    // A real HTTP GET on a worker thread; a coroutine yielding it waits until it is done.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly object m_Lock = new object();
        private bool m_IsDone;
        private string m_Error;
        private byte[] m_Bytes = new byte[0];

        public WWW(string url)
        {
            Thread worker = new Thread(() => Download(url));
            worker.IsBackground = true;
            worker.Start();
        }

        private void Download(string url)
        {
            byte[] bytes = new byte[0];
            string error = null;
            try
            {
                using (WebClient client = new WebClient())
                {
                    bytes = client.DownloadData(url);
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                error = response != null ? (int)response.StatusCode + " " + response.StatusDescription : ex.Message;
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            lock (m_Lock)
            {
                m_Bytes = bytes;
                m_Error = error;
                m_IsDone = true;
            }
        }

        public bool isDone
        {
            get
            {
                lock (m_Lock)
                {
                    return m_IsDone;
                }
            }
        }

        public string error
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Error;
                }
            }
        }

        public byte[] bytes
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Bytes;
                }
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.LoadImage(bytes);
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public void Dispose()
        {
        }
    }
}
