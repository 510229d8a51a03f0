/* Stand-in for the speech SDK loyohci.dll (speech recognition and read-aloud), written from IMTalk's
 * callers (HCIHandler/HciStaticLibrary.cs, hciHander.GetJosn, the chat windows' recogniser callbacks).
 * A speech engine is a device and is not rebuilt: this library accepts init/start/stop and, on
 * stop-and-recognise, reports through the recogniser callback the text it is given:
 *   IMTALK_SPEECH_FILE  names a UTF-8 text file read at each recognition (a trailing newline is dropped);
 *   IMTALK_SPEECH_TEXT  is the text itself, used when IMTALK_SPEECH_FILE is not set.
 * Nothing given means nothing was recognised. The result is the JSON {"items":[{"value":"<text>"}]},
 * sent as its UTF-8 bytes written as decimal numbers separated by commas ("123,34,105,...").
 * The player speaks nothing: tts_player_start reports the start and the end of playing through its
 * state callback. Every call returns 0 (success). Callbacks run on the caller's thread before the call
 * returns. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* Recorder state-change events, as the chat windows read them. */
enum { RECORDER_BEGIN = 0, RECOGNIZING = 5, RECOGNIZE_END = 6 };
/* Player state-change events. */
enum { PLAYER_BEGIN = 1, PLAYER_END = 2 };

typedef void (*state_cb)(int event, int usr);
typedef void (*recording_cb)(int volume, int usr);
typedef void (*result_cb)(int event, const char *result, int usr);
typedef void (*error_cb)(int event, int error, int usr);
typedef void (*progress_cb)(int event, int start, int end, int usr);

static state_cb rec_state, player_state;
static recording_cb rec_recording;
static result_cb rec_finish, rec_process;
static error_cb rec_error, player_error;
static progress_cb player_progress;
static int rec_state_usr, rec_recording_usr, rec_finish_usr, rec_error_usr, rec_process_usr;
static int player_state_usr, player_progress_usr, player_error_usr;
static int recording;

int fenvovio_init(const char *config) { return 0; }
int fenvovio_release(void) { return 0; }

int fenvovio_player_param_init(state_cb state, int state_usr, progress_cb progress, int progress_usr,
                               error_cb error, int error_usr)
{
    player_state = state; player_state_usr = state_usr;
    player_progress = progress; player_progress_usr = progress_usr;
    player_error = error; player_error_usr = error_usr;
    return 0;
}

int fenvovio_tts_player_init(const char *config) { return 0; }
int fenvovio_tts_player_release(void) { return 0; }

int fenvovio_tts_player_start(const char *text, const char *config)
{
    if (player_state) {
        player_state(PLAYER_BEGIN, player_state_usr);
        player_state(PLAYER_END, player_state_usr);
    }
    return 0;
}

int fenvovio_tts_player_stop(void) { return 0; }
int fenvovio_tts_player_get_state(void) { return 0; }
int fenvovio_tts_player_can_stop(void) { return 0; }
int fenvovio_tts_player_pause(void) { return 0; }
int fenvovio_tts_player_resume(void) { return 0; }

int fenvovio_recorder_param_init(state_cb state, int state_usr, recording_cb rec, int rec_usr,
                                 result_cb finish, int finish_usr, error_cb error, int error_usr,
                                 result_cb process, int process_usr)
{
    rec_state = state; rec_state_usr = state_usr;
    rec_recording = rec; rec_recording_usr = rec_usr;
    rec_finish = finish; rec_finish_usr = finish_usr;
    rec_error = error; rec_error_usr = error_usr;
    rec_process = process; rec_process_usr = process_usr;
    return 0;
}

int fenvovio_asr_recorder_init(const char *config) { return 0; }
int fenvovio_asr_recorder_release(void) { return 0; }
int fenvovio_asr_recorder_get_state(void) { return recording; }

int fenvovio_asr_recorder_start(const char *config, const char *grammar)
{
    recording = 1;
    if (rec_state)
        rec_state(RECORDER_BEGIN, rec_state_usr);
    return 0;
}

int fenvovio_asr_recorder_cancel(void)
{
    recording = 0;
    return 0;
}

/* The given text, malloc'ed ("" when none). */
static char *spoken_text(void)
{
    const char *path = getenv("IMTALK_SPEECH_FILE"), *text = getenv("IMTALK_SPEECH_TEXT");
    FILE *f = path ? fopen(path, "rb") : NULL;
    char *s;
    size_t n = 0;
    if (f) {
        fseek(f, 0, SEEK_END);
        long size = ftell(f);
        rewind(f);
        s = malloc(size + 1);
        n = fread(s, 1, size, f);
        fclose(f);
    } else {
        n = text && !path ? strlen(text) : 0;
        s = malloc(n + 1);
        memcpy(s, n ? text : "", n);
    }
    while (n > 0 && (s[n - 1] == '\n' || s[n - 1] == '\r'))
        n--;
    s[n] = 0;
    return s;
}

/* The JSON result for text, malloc'ed. */
static char *result_json(const char *text)
{
    char *json = malloc(strlen(text) * 6 + 32), *p = json;
    if (!*text)
        return strcpy(json, "{\"items\":[]}");
    p += sprintf(p, "{\"items\":[{\"value\":\"");
    for (const unsigned char *c = (const unsigned char *)text; *c; c++) {
        if (*c == '"' || *c == '\\')
            p += sprintf(p, "\\%c", *c);
        else if (*c < 0x20)
            p += sprintf(p, "\\u%04x", *c);
        else
            *p++ = *c;
    }
    strcpy(p, "\"}]}");
    return json;
}

int fenvovio_asr_recorder_stop_and_recog(void)
{
    char *text = spoken_text(), *json = result_json(text);
    size_t n = strlen(json);
    char *digits = malloc(n * 4 + 1), *p = digits;
    for (size_t i = 0; i < n; i++)
        p += sprintf(p, i ? ",%u" : "%u", (unsigned char)json[i]);
    *p = 0;
    recording = 0;
    if (rec_state)
        rec_state(RECOGNIZING, rec_state_usr);
    if (rec_finish)
        rec_finish(RECOGNIZE_END, digits, rec_finish_usr);
    if (rec_state)
        rec_state(RECOGNIZE_END, rec_state_usr);
    free(text);
    free(json);
    free(digits);
    return 0;
}
