/*
 * Owns one temporary RenderTexture for a camera. The texture is taken on the first read of
 * RenderTextureTemp and given back by Dispose. While enabled, every instance listens on one static
 * event, so DisposeRenderTexture can free textures by name across all listening instances. When
 * immediatelyDispose is false, disabling keeps both the texture and the subscription, so the
 * texture stays until that name-based call or destruction.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 用于动态截图
    /// 需要动态截图要在OnEnable情况下才会截图
    /// </summary>
    public class DynamicRenderTexture : MonoBehaviour
    {
        static event System.Action<string> DisposeEvent;

        public bool immediatelyDispose = true;


        public Camera _camera;

        public string textureName;

        private RenderTexture _renderTexture;
        public RenderTexture RenderTextureTemp
        {
            get
            {
                if (_renderTexture == null)
                {
                    // The size comes from rect in whole pixels, so a rect of 512.7 by 256 asks for
                    // 512 by 256. depth is the depth buffer bit count.
                    _renderTexture = RenderTexture.GetTemporary((int)rect.x, (int)rect.y, depth);
                    _renderTexture.name = textureName;
                }
                // The camera is rebound on every read, not only on creation, so reading again
                // after _camera changes points the new camera at the texture.
                if (_camera != null)
                    _camera.targetTexture = _renderTexture;
                return _renderTexture;
            }
        }

        public Vector2 rect;
        public int depth;

        void OnEnable()
        {
            // Subscribed once, also after a disable that kept the subscription.
            DisposeEvent -= OnDispose;
            DisposeEvent += OnDispose;
        }

        void OnDestroy()
        {
            Dispose();
            DisposeEvent -= OnDispose;
        }

        void OnDisable()
        {
            if (!immediatelyDispose)
                return;
            Dispose();
            DisposeEvent -= OnDispose;
        }

        void OnDispose(string name)
        {
            // An instance with no texture yet, or whose texture has the given name, disposes.
            // Every other instance ignores the call.
            if (_renderTexture != null && name != _renderTexture.name)
                return;
            Dispose();
        }

        public void Dispose()
        {
            if (_camera != null)
            {
                _camera.targetTexture = null;
            }
            RenderTexture.ReleaseTemporary(_renderTexture);
            _renderTexture = null;
        }

        /// <summary>
        /// 动态的RenderTexture的清理方法
        /// 由于动态的RenderTexture占用内存，所以需要部分时刻清理
        /// </summary>
        /// <param name="name"></param>
        public static void DisposeRenderTexture(string name)
        {
            if (DisposeEvent != null)
                DisposeEvent(name);
        }
    }
}
