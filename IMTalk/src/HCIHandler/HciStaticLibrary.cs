using System.Runtime.InteropServices;

namespace IMTalk.HCIHandler
{
    /// <summary>
    /// 静态连接库
    /// </summary>
    public class hciStaticLibrary
    {
        /// <summary>
        /// hci初始化.
        /// </summary>
        [DllImport("loyohci.dll")]
        public static extern int fenvovio_init(string pszConfig);

        /// <summary>
        /// hci释放
        /// </summary>
        [DllImport("loyohci.dll")]
        public static extern int fenvovio_release();

        /// <summary>
        /// 播放器参数初始化.
        /// </summary>
        [DllImport("loyohci.dll", CharSet = CharSet.Unicode)]
        public static extern int fenvovio_player_param_init(Callback_Fenvovio_PlayerEventStateChange callbackStateChange,
                                                        int vStateChangeUsrParam,
                                                        Callback_Fenvovio_PlayerEventProgressChange callbackProgressChange,
                                                        int vProgressChangeUsrParam,
                                                        Callback_Fenvovio_PlayerEventPlayerError callbackPalyerError,
                                                        int vPlayerErrorUsrParam

                                                        );
        /// <summary>
        /// tts协议初始化
        /// </summary>
        [DllImport("loyohci.dll")]
        public static extern int fenvovio_tts_player_init(string pconfig);

        /// <summary>
        /// TTS协议逆初始化.
        /// </summary>
        [DllImport("loyohci.dll")]
        public static extern int fenvovio_tts_player_release();

        /// <summary>
        /// 播放TTS，播放参数
        /// </summary>
        [DllImport("loyohci.dll")]
        public static extern int fenvovio_tts_player_start(string pszText, string pszConfig);

        /// <summary>
        /// 停止播放TTS.
        /// </summary>
        [DllImport("loyohci.dll")]
        public static extern int fenvovio_tts_player_stop();

        /// <summary>
        /// tts播放状体
        /// </summary>
        [DllImport("loyohci.dll")]
        public static extern int fenvovio_tts_player_get_state();

        /// <summary>
        /// true 则调用 fenvovio_tts_player_stop 是开始的播放语音，暂停播放语音；false 则还未开始播放语音，不需要暂停语音.
        /// </summary>
        [DllImport("loyohci.dll")]
        public static extern bool fenvovio_tts_player_can_stop();

        /// <summary>
        /// 暂停播放TTS.
        /// </summary>
        [DllImport("loyohci.dll")]
        public static extern int fenvovio_tts_player_pause();

        /// <summary>
        /// 继续播放TTS.
        /// </summary>
        [DllImport("loyohci.dll")]
        public static extern int fenvovio_tts_player_resume();

        //录音机
        /// <summary>
        /// 录音机初始化参数.
        /// </summary>
        [DllImport("loyohci.dll", CharSet = CharSet.Unicode)]
        public static extern int fenvovio_recorder_param_init(Callback_Fenvovio_RecorderEventStateChange pfnStateChange,
                                                          int pvStateChangeUsrParam,
                                                          Callback_Fenvovio_RecorderRecording pfnRecording,
                                                          int pvRecordingUsrParam,
                                                          Callback_Fenvovio_RecorderEventRecogFinish pfnRecogFinish,
                                                          int pvRecogFinishUsrParam,
                                                          Callback_Fenvovio_RecorderEventError pfnError,
                                                          int pvErrorUsrParam,
                                                          Callback_Fenvovio_RecorderEventRecogProcess pfnRecogProcess,
                                                          int pvRecogProcessParam

                                                          );

        /// <summary>
        /// 讯飞ASR录音机初始化.
        /// </summary>
        [DllImport("loyohci.dll")]
        public static extern int fenvovio_asr_recorder_init(string pszAsrSdkConfig);

        /// <summary>
        ///  获取讯飞ASR录音机状态.
        /// </summary>
        [DllImport("loyohci.dll")]
        public static extern int fenvovio_asr_recorder_get_state();

        /// <summary>
        /// 讯飞ASR录音机录制.
        /// </summary>
        [DllImport("loyohci.dll")]
        public static extern int fenvovio_asr_recorder_start(string pszConfig, string pszGrammarData);

        /// <summary>
        /// 停止讯飞ASR录音机录制并取消相关识别回调.
        /// </summary>
        [DllImport("loyohci.dll")]
        public static extern int fenvovio_asr_recorder_cancel();

        /// <summary>
        /// 停止讯飞ASR录音机录制并开始相关识别回调.
        /// </summary>
        [DllImport("loyohci.dll")]
        public static extern int fenvovio_asr_recorder_stop_and_recog();

        /// <summary>
        /// 释放讯飞ASR录音机.
        /// </summary>
        [DllImport("loyohci.dll")]
        public static extern int fenvovio_asr_recorder_release();
    }
}
