// Stand-in for Unity's rendering types (nothing is drawn): Camera, Display, Renderer, SpriteRenderer, Sprite, Texture2D, Material, AnimationCurve.
using System;

namespace UnityEngine
{
    // An orthographic camera looking down the z axis.
    public class Camera : Behaviour
    {
        [SerializeField]
        private float m_OrthographicSize = 5f;

        // The first active and enabled camera.
        public static Camera main
        {
            // This takes the first enabled camera on an active object, with no tag check, while
            // Unity's Camera.main looks for the camera tagged MainCamera.
            get
            {
                foreach (Component component in Host.s_Components)
                {
                    Camera camera = component as Camera;
                    if (camera != null && camera.enabled && camera.gameObject.activeInHierarchy)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public int scaledPixelWidth
        {
            get { return Screen.width; }
        }

        public int scaledPixelHeight
        {
            get { return Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 camera = transform.position;
            float unitsPerPixel = 2f * m_OrthographicSize / Screen.height;
            return new Vector3(
                camera.x + (position.x - Screen.width * 0.5f) * unitsPerPixel,
                camera.y + (position.y - Screen.height * 0.5f) * unitsPerPixel,
                camera.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 camera = transform.position;
            float pixelsPerUnit = Screen.height / (2f * m_OrthographicSize);
            return new Vector3(
                (position.x - camera.x) * pixelsPerUnit + Screen.width * 0.5f,
                (position.y - camera.y) * pixelsPerUnit + Screen.height * 0.5f,
                position.z - camera.z);
        }
    }

    public class Display
    {
        private static readonly Display s_Main = new Display();

        public static Display main
        {
            get { return s_Main; }
        }

        public int renderingHeight
        {
            get { return Screen.height; }
        }
    }

    public class Renderer : Component
    {
        // World bounds: the object's rect (RectTransform size and pivot) scaled and placed at its position.
        public Bounds bounds
        {
            get
            {
                Rect rect = ((RectTransform)transform).rect;
                Vector3 scale = transform.lossyScale;
                Vector3 position = transform.position;
                Vector3 min = position + Vector3.Scale(scale, new Vector3(rect.min.x, rect.min.y, 0f));
                Vector3 max = position + Vector3.Scale(scale, new Vector3(rect.max.x, rect.max.y, 0f));
                Vector3 lo = new Vector3(Math.Min(min.x, max.x), Math.Min(min.y, max.y), position.z);
                Vector3 hi = new Vector3(Math.Max(min.x, max.x), Math.Max(min.y, max.y), position.z);
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Material : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, float> m_Floats = new System.Collections.Generic.Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }
    }

    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public class Texture : Object
    {
    }

    // Keeps the PNG bytes it is given and reads its size from the PNG header.
    public sealed class Texture2D : Texture
    {
        private int m_Width;
        private int m_Height;
        private byte[] m_Data;

        /// <summary>
        /// The format and mip flag are ignored and no pixels are allocated here, unlike Unity,
        /// which creates a texture of that format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
        }

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }

        /// <summary>
        /// Only PNG data is accepted here: the width and height come from the IHDR header and the
        /// bytes are kept undecoded, while Unity also reads JPG and decodes the pixels.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (data == null || data.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < signature.Length; i++)
            {
                if (data[i] != signature[i])
                {
                    return false;
                }
            }
            if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R')
            {
                return false;
            }
            m_Width = ReadBigEndian(data, 16);
            m_Height = ReadBigEndian(data, 20);
            m_Data = (byte[])data.Clone();
            return true;
        }

        /// <summary>
        /// This gives back the bytes last loaded, or null if none were, while Unity encodes the
        /// texture's pixels.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            return m_Data == null ? null : (byte[])m_Data.Clone();
        }

        private static int ReadBigEndian(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }
    }

    [Serializable]
    public class AnimationCurve
    {
    }
}
