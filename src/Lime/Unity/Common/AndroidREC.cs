/*
 * Wraps a Java encoder object created through AndroidJavaObject, together with the native
 * "make-video" library. The library pulls each frame through a static callback. SetCallBack
 * registers a managed frame source. On each native request, OnFrameCallbackImpl frees the
 * previously pinned buffer, pins the next one and returns its address. Dispose clears the source,
 * unpins and releases the native side.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using AOT;

namespace Lime.Unity.Common
{
    public sealed class AndroidREC : IDisposable
    {
        /// <summary>
        /// True only if the Java constructor did not throw. SetCallBack does nothing while this is
        /// false.
        /// </summary>
        public bool State = false;

        [DllImport("make-video")]
        static extern void MV_ReleaseManaged();

        [DllImport("make-video")]
        static extern void MV_SetOnFrameCallback(OnFrameCallback callback);

        private AndroidJavaObject _rec = null;
        private delegate IntPtr OnFrameCallback();
        private static GCHandle? _gch = null;
        private static Func<byte[]> _callback = null;
        private static OnFrameCallback _frameCallback;

        public AndroidREC(int width, int height, int fps, int fmt, string savePath)
        {
            try
            {
                _rec = new AndroidJavaObject("me.norvitec.common.grafika.FrameEncodeMp4Unity", width, height, fps, fmt, savePath);
                State = true;
            }
            catch
            {
                State = false;
            }
        }

        public void OnFrame(byte[] rawBytes)
        {
            if (_rec != null)
                _rec.Call("onFrame", rawBytes);
        }

        public void SetWatermark(byte[] bitmapFileBytes)
        {
            if (_rec != null)
                _rec.Call("setWatermark", bitmapFileBytes);
        }

        public void Release()
        {
            if (_rec != null)
                _rec.Call("release");
        }

        public void Stop()
        {
            if (_rec != null)
                _rec.Call("stop");
        }

        public void Start()
        {
            if (_rec != null)
                _rec.Call("start");
        }

        public void SetCallBack(Func<byte[]> callback)
        {
            if (!State) return;
            _callback = callback;
            // The callback and pinned handle are static, so a second instance replaces the first
            // one's frame source.
            // The delegate is kept in a static field so that it outlives the native call.
            _frameCallback = OnFrameCallbackImpl;
            MV_SetOnFrameCallback(_frameCallback);
        }

        /// <summary>
        /// The attribute lets the static method be handed to native code as a function pointer
        /// under AOT compilation. The returned pointer stays valid until the next call or Dispose,
        /// which frees the pin. A null frame returns IntPtr.Zero.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(OnFrameCallback))]
        private static IntPtr OnFrameCallbackImpl()
        {
            GCOnFrame();
            byte[] buf = _callback();
            if (buf != null)
            {
                _gch = GCHandle.Alloc(buf, GCHandleType.Pinned); // 锚定内存
                return _gch.Value.AddrOfPinnedObject(); // 取得首地址
            }
            return IntPtr.Zero;
        }

        private static void GCOnFrame()
        {
            if (_gch != null)
            {
                if (_gch != null && _gch.Value.IsAllocated)
                    _gch.Value.Free();
                _gch = null;
            }
        }

        /// <summary>
        /// The native release runs after the pinned buffer is freed, and the static source is
        /// cleared so later native calls get nothing.
        /// </summary>
        public void Dispose()
        {
            _callback = null;
            GCOnFrame();
            MV_ReleaseManaged();
        }
    }
}
