/*
 * Wraps a native speech engine behind one shared instance. getHciOperation creates it and
 * initializes the engine on first use; InitRecorder registers the recorder callbacks and
 * initializes the recorder that beginRecorder and endRecorder then drive; play sets up the player
 * on its first call. Native recorder callbacks are forwarded to the public events, so subscribers
 * receive volume, partial and final recognition text, state changes and errors. hciResult and
 * hciItem give the shape of a recognition result for JSON deserialization.
 */
using System.Collections.Generic;

namespace IMTalk.HCIHandler
{
    public delegate void Callback_Fenvovio_RecorderEventStateChange(int recorderEvent, int pUsrParam);
    public delegate void Callback_Fenvovio_RecorderRecording(int nVolume, int pUsrParam);
    public delegate void Callback_Fenvovio_RecorderEventRecogFinish(int eRecorderEvent, string pszResult, int pUsrParam);
    public delegate void Callback_Fenvovio_RecorderEventRecogProcess(int eRecorderEvent, string pszResult, int pUsrParam);
    public delegate void Callback_Fenvovio_RecorderEventError(int eRecorderEvent, int eErrorCode, int pUsrParam);
    public delegate void Callback_Fenvovio_PlayerEventStateChange(int playerEvent, int pUsrParam);
    public delegate void Callback_Fenvovio_PlayerEventProgressChange(int playerEvent, int nStart, int nStop, int pUsrParam);
    public delegate void Callback_Fenvovio_PlayerEventPlayerError(int playerEvent, int eErrorCode, int pUsrParam);

    /// <summary>识别结果 {"items":[{"value":"..."}]}。</summary>
    public class hciResult
    {
        public List<hciItem> items = new List<hciItem>();
    }

    public class hciItem
    {
        public string value;
    }

    /// <summary>
    /// 语音引擎（loyohci.dll）：朗读与听写录音机；引擎的回调作为事件发出。
    /// </summary>
    public class hciOperation
    {
        /// <summary>
        /// Single shared instance; the engine is initialized only when it is first created.
        /// </summary>
        private static hciOperation operation;

        // 引擎持有这些回调，放在静态字段里不被回收。
        private static Callback_Fenvovio_RecorderEventStateChange stateChange;
        private static Callback_Fenvovio_RecorderRecording recording;
        private static Callback_Fenvovio_RecorderEventRecogFinish recogFinish;
        private static Callback_Fenvovio_RecorderEventRecogProcess recogProcess;
        private static Callback_Fenvovio_RecorderEventError recorderError;
        private static Callback_Fenvovio_PlayerEventStateChange playerState;
        private static Callback_Fenvovio_PlayerEventProgressChange playerProgress;
        private static Callback_Fenvovio_PlayerEventPlayerError playerError;
        /// <summary>
        /// Instance flag, but since all callers share one instance it marks the player as set up
        /// for the whole process.
        /// </summary>
        private bool playerInit;

        public event Callback_Fenvovio_RecorderEventStateChange OnCallback_Fenvovio_RecorderEventStateChange;
        public event Callback_Fenvovio_RecorderRecording OnCallback_Fenvovio_RecorderRecording;
        public event Callback_Fenvovio_RecorderEventRecogFinish OnCallback_Fenvovio_RecorderEventRecogFinish;
        public event Callback_Fenvovio_RecorderEventRecogProcess OnCallback_Fenvovio_RecorderEventRecogProcess;
        public event Callback_Fenvovio_RecorderEventError OnCallback_Fenvovio_RecorderEventError;

        public static hciOperation getHciOperation()
        {
            if (operation == null)
            {
                operation = new hciOperation();
                // Engine init with an empty config string, run once together with creating the
                // instance; its return code is not kept.
                hciStaticLibrary.fenvovio_init("");
            }
            return operation;
        }

        /// <summary>初始化录音机；0 为成功。</summary>
        public int InitRecorder()
        {
            // Each lambda reads the event at the moment the engine calls back, so handlers
            // attached after InitRecorder still receive callbacks, and a callback with no handler
            // does nothing.
            stateChange = (e, u) => OnCallback_Fenvovio_RecorderEventStateChange?.Invoke(e, u);
            recording = (v, u) => OnCallback_Fenvovio_RecorderRecording?.Invoke(v, u);
            recogFinish = (e, r, u) => OnCallback_Fenvovio_RecorderEventRecogFinish?.Invoke(e, r, u);
            recogProcess = (e, r, u) => OnCallback_Fenvovio_RecorderEventRecogProcess?.Invoke(e, r, u);
            recorderError = (e, c, u) => OnCallback_Fenvovio_RecorderEventError?.Invoke(e, c, u);
            // Each callback is paired with a user parameter of 0, which comes back to the handlers
            // as pUsrParam.
            int res = hciStaticLibrary.fenvovio_recorder_param_init(stateChange, 0, recording, 0, recogFinish, 0, recorderError, 0, recogProcess, 0);
            // Returns the first nonzero code: the ASR recorder is initialized only if registering
            // the callbacks returned 0.
            return res != 0 ? res : hciStaticLibrary.fenvovio_asr_recorder_init("");
        }

        /// <summary>以能力 capKey（如 hciHander.freeTalk）开始录音。</summary>
        public int beginRecorder(string capKey)
        {
            // The capability goes in as a "capKey=" config string; the second argument is empty.
            return hciStaticLibrary.fenvovio_asr_recorder_start("capKey=" + capKey, "");
        }

        /// <summary>停止录音并识别，结果由 RecogFinish 事件送出。</summary>
        public int endRecorder()
        {
            return hciStaticLibrary.fenvovio_asr_recorder_stop_and_recog();
        }

        /// <summary>以 voice（如 tts.cloud.wangjing）朗读 text。</summary>
        public int play(string text, string voice)
        {
            // Player events are ignored here: the three callbacks do nothing, and nothing in this
            // class reports player state or progress.
            if (!playerInit)
            {
                playerState = (e, u) => { };
                playerProgress = (e, s, t, u) => { };
                playerError = (e, c, u) => { };
                hciStaticLibrary.fenvovio_player_param_init(playerState, 0, playerProgress, 0, playerError, 0);
                hciStaticLibrary.fenvovio_tts_player_init("");
                playerInit = true;
            }
            // The voice is passed in the same "capKey=" form as beginRecorder; the result is the
            // engine's status code.
            return hciStaticLibrary.fenvovio_tts_player_start(text, "capKey=" + voice);
        }
    }
}
