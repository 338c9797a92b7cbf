/*
 * A RichTextBox that turns lyrics text with bracketed time tags into a list of sentences, shows
 * one sentence per line, and colours and scrolls the text to follow a focused sentence. Setting
 * Lyrics runs ParseLyrics, which fills the shared sentence list. Display then writes that list
 * into the box and records each sentence's character range, and Decorate uses those ranges to
 * colour and scroll. FocusTime maps a playback time to a sentence index, and most property setters
 * only call Decorate again. In design mode the setters neither parse nor recolour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Prilevo.Windows.UI;

namespace Prilevo.English.Listening.Client.Controls
{
    public class LyricsDisplayBox : RichTextBox
    {
        /// <summary>
        /// Both flags are assigned the values their fields already hold, so their setters see no
        /// change and do not call Decorate here.
        /// </summary>
        public LyricsDisplayBox():base() {
            this.InitializeComponent();
            this.FollowingMode = false;
            this.SentenceBySentence = false;
        }
        #region Events
        /// <summary>
        /// Raised when the FocusSentenceIndex property is changed.
        /// </summary>
        public event EventHandler FocusSentenceIndexChanged;
        #endregion
        #region Private Variables
        private string lyrics=string.Empty;
        private bool sentenceBySentence=false;
        private bool followingMode=false;
        /// <summary>
        /// -1 means no sentence is focused. Setting Lyrics resets it to this value.
        /// </summary>
        private int focusSentenceIndex=-1;
        /// <summary>
        /// Rebuilt by ParseLyrics. Display fills in each entry's StartPos and EndPos, which
        /// Decorate and GetSentenceIndex rely on.
        /// </summary>
        private List<LyricsSentence> sentences = new List<LyricsSentence>();
        /// <summary>
        /// Set by ParseLyrics when at least one sentence carried a time tag. While it is false,
        /// ParseLyrics also splits text at punctuation.
        /// </summary>
        private bool timestamped=false;
        private bool lyricsVisible = true;
        private Color focusColor;
        #endregion
        #region Public Properties
        [System.ComponentModel.Category("Lyrics")]
        public bool SentenceBySentence {
            get { return sentenceBySentence; }
            set {
                if (sentenceBySentence != value) {
                    sentenceBySentence = value;
                    if (!this.DesignMode)
                        Decorate();
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public int SentenceCount
        {
            get { return sentences.Count; }
        }
        [System.ComponentModel.Category("Lyrics")]
        public bool FollowingMode {
            get { return followingMode; }
            set {
                if (followingMode != value) {
                    followingMode = value;
                    if (!this.DesignMode)
                        Decorate();
                }
            }
        }
        [System.ComponentModel.Browsable(false)]
        public int FocusSentenceIndex{
            get { return focusSentenceIndex; }
            // Decorate reads sentences[FocusSentenceIndex] whenever following mode is on and the
            // value is non-negative, so callers keep it between -1 and SentenceCount - 1. The
            // event fires on every change, even when nothing is repainted.
            set {
                if (focusSentenceIndex != value) {
                    focusSentenceIndex = value;
                    if (!this.DesignMode && FollowingMode)
                        Decorate();
                    if (FocusSentenceIndexChanged != null)
                        FocusSentenceIndexChanged(this, new EventArgs());
                }
            }
        }
        [System.ComponentModel.Category("Lyrics")]
        public Color FocusColor {
            // An unset focus colour falls back to the fore colour.
            get {
                if (focusColor != Color.Empty)
                    return focusColor;
                else
                    return this.ForeColor;
            }
            set {
                focusColor = value;
                if (!this.DesignMode)
                    Decorate();
            }
        }
        [System.ComponentModel.Browsable(false)]
        public uint FocusTime {
            // Returns 0 when no sentence is focused, and also for a focused sentence that has no
            // tag, because Time defaults to 0.
            get {
                if (FocusSentenceIndex >= 0 && FocusSentenceIndex < sentences.Count)
                    return sentences[FocusSentenceIndex].Time;
                else
                    return 0;
            }
            // Walks the timestamped sentences in list order and focuses the last one whose time is
            // not after the value, so the times must ascend. With times 1000, 5000 and 9000 at
            // indices 0 to 2, a value of 6000 focuses 1, 500 focuses 0 and 10000 focuses 2. If no
            // sentence has a time, the focus is left unchanged. It is also unchanged when the
            // value is past every time and the list's final sentence is untimed.
            set {
                int playingSentenceIndex=0;
                for (int i = 0; i < sentences.Count; i++) {
                    if (sentences[i].Timestamped) {
                        if (sentences[i].Time > value) {
                            FocusSentenceIndex = playingSentenceIndex;
                            break;
                        }
                        if (i + 1 == sentences.Count)
                            FocusSentenceIndex = i;
                        playingSentenceIndex = i;
                    }
                }
            }
        }
		/// <summary>
		/// One pass counts the timestamped sentences and a second fills the array, so the array has
		/// no empty slots and keeps list order.
		/// </summary>
		public uint[] GetSentenceTimes() {
			int sentenceTimeCount = 0;
			for (int i = 0; i < sentences.Count; i++) {
				if (sentences[i].Timestamped)
					sentenceTimeCount++;
			}
			uint[] sentenceTimes = new uint[sentenceTimeCount];
			for (int i = 0, j = 0; i < sentences.Count; i++) {
				if (sentences[i].Timestamped)
					sentenceTimes[j++] = sentences[i].Time;
			}
			return sentenceTimes;
		}

        [System.ComponentModel.Browsable(false)]
        public string Lyrics {
            get { return lyrics; }
            set {
                lyrics = value;
                // The field is written directly, so resetting the focus here raises no
                // FocusSentenceIndexChanged event.
                focusSentenceIndex = -1;
                if (!this.DesignMode) {
                    ParseLyrics();
                    Display();
                }
            }
        }
        [System.ComponentModel.Browsable(false)]
        public bool Timestamped {
            get { return timestamped; }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Runs in three passes: cut the text into chunks at each '[', read and strip one tag per
        /// chunk, then, only when no tags were found, split chunks at sentence punctuation.
        /// </summary>
        private void ParseLyrics() {
            this.sentences.Clear();
            Regex timeTagRegex = new Regex(@"\[(.*?)\]");
            // Minutes and seconds take one or two digits; the optional fraction keeps up to three
            // digits after the dot and is read as a decimal fraction of a second, so "[01:02.5]"
            // gives 60000 + 2000 + 500 = 62500.
            Regex timeRegex = new Regex(@"^(\d{1,2}):(\d{1,2})(\.\d{1,3})?$");
            // The offset is added to every later time tag and repeated offset tags accumulate. It
            // affects only tags that come after it.
            Regex offsetRegex = new Regex(@"^offset:(\d{1,3})$");
            string lyrics = Lyrics;
            int lyricsLength = lyrics.Length;
            int sentenceStartIndex = 0;
            List<string> playingTimeTags = new List<string>();
            // Each chunk runs from one '[' to just before the next, so it holds at most one tag.
            // Only the first chunk can lack one. Chunks that trim to nothing are dropped.
            for (int i = 0; i < lyricsLength; i++) {
                if (lyrics[i] == '[' || i + 1 == lyricsLength) {
                    if (i > sentenceStartIndex) {
                        // Moving i to the end makes the final chunk include the last character,
                        // which the substring would otherwise leave out. It also ends the loop.
                        if (i + 1 == lyricsLength)
                            i = lyricsLength;
                        LyricsSentence ls = new LyricsSentence();
                        ls.Text = lyrics.Substring(sentenceStartIndex, i - sentenceStartIndex).Trim();
                        if (ls.Text.Length > 0)
                            this.sentences.Add(ls);
                        sentenceStartIndex = i;
                    }
                }
            }
            uint offset = 0;
            for (int i = 0; i < this.sentences.Count; i++) {
                LyricsSentence ls = this.sentences[i];
                // Tags such as "[ti:...]" that are neither a time nor an offset are still stripped
                // below. A chunk holding only a tag, as in "[00:01]" directly before "[00:05]Hi",
                // is then removed, so its time is lost.
                Match m = timeTagRegex.Match(ls.Text);
                if (m.Success) {
                    string timeTagText = m.Groups[1].Value;
                    Match timeMatch = timeRegex.Match(timeTagText);
                    if (timeMatch.Success) {
                        ls.Timestamped = true;
                        // Times are in milliseconds, starting from the offset gathered so far.
                        ls.Time = offset;
                        ls.Time += uint.Parse(timeMatch.Groups[1].Value) * 60 * 1000 +
                            uint.Parse(timeMatch.Groups[2].Value) * 1000 +
                            (timeMatch.Groups[3].Value != string.Empty ?
                            uint.Parse(timeMatch.Groups[3].Value.Substring(1).PadRight(3, '0')) : 0);
                    } else {
                        Match offsetMatch = offsetRegex.Match(timeTagText);
                        if (offsetMatch.Success) {
                            offset += uint.Parse(offsetMatch.Groups[1].Value);
                        }
                    }
                    ls.Text = timeTagRegex.Replace(ls.Text, string.Empty);
                    // The step back makes the loop revisit this index, which now holds the next
                    // sentence.
                    if (ls.Text == string.Empty)
                        this.sentences.RemoveAt(i--);
                }
            }
            this.timestamped = false;
            for (int i = 0; i < this.sentences.Count; i++) {
                if (this.sentences[i].Timestamped) {
                    this.timestamped = true;
                    break;
                }
            }
            // Splitting drops the separators. "Hi! How are you? Fine." becomes "Hi", "How are you"
            // and "Fine.", and the final dot stays because ". " needs a trailing space.
            if (!this.timestamped) {
                for (int i = 0; i < this.sentences.Count; i++) {
                    string text = this.sentences[i].Text;
                    string[] items = text.Split(new string[] { "!", "?", ". ", "\n", "！", "？", "。" }, StringSplitOptions.RemoveEmptyEntries);
                    if (items.Length > 1) {
                        this.sentences.RemoveAt(i);
                        for (int j = 0; j < items.Length; j++) {
                            string item = items[j].Trim();
                            if (item != string.Empty) {
                                LyricsSentence nss = new LyricsSentence();
                                nss.Text = item;
                                // Pieces are inserted where the original stood and i advances past
                                // them; the step back after the loop makes the loop go on with the
                                // next original sentence without splitting the same text twice.
                                this.sentences.Insert(i++, nss);
                            }
                        }
                        i--;
                    }
                }
            }
        }
        #endregion

        #region Styles
        /// <summary>
        /// When false, Decorate paints every sentence in the back colour, which hides the text
        /// without removing it.
        /// </summary>
        [System.ComponentModel.Category("Lyrics"), System.ComponentModel.DefaultValue(true)]
        public bool LyricsVisible {
            get {
                return lyricsVisible;
            }
            set {
                if (lyricsVisible != value) {
                    lyricsVisible = value;
                    if (!this.DesignMode)
                        Decorate();
                }
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// SelectionStart is read as the current end of the text after each append. For "Hi" and
        /// "Yo", the first sentence spans 0 to 1, the newline sits at 2 and the second spans 3 to
        /// 4. EndPos is inclusive.
        /// </summary>
        private void Display() {
            this.Clear();
            for (int i = 0; i < this.sentences.Count; i++) {
                sentences[i].StartPos = this.SelectionStart;
                this.AppendText(sentences[i].Text);
                sentences[i].EndPos = this.SelectionStart - 1;
                this.AppendText("\n");
            }
            Decorate();
        }
        /// <summary>
        /// Each sentence is selected in turn and coloured: the back colour if hidden, FocusColor if
        /// focused in following mode, the fore colour otherwise. Clearing SelectionLength
        /// afterwards leaves no selection showing.
        /// </summary>
        private void Decorate() {
            const uint EM_LINESCROLL = 0x00B6;
            for (int i = 0; i < sentences.Count; i++) {
                LyricsSentence s = sentences[i];
                this.SelectionStart = s.StartPos;
                this.SelectionLength = s.EndPos - s.StartPos + 1;
                if (!IsSentenceVisible(i))
                    this.SelectionColor = this.BackColor;
                else if (FollowingMode && i == FocusSentenceIndex)
                    this.SelectionColor = FocusColor;
                else
                    this.SelectionColor = this.ForeColor;
            }
            this.SelectionLength = 0;
            if (FollowingMode && FocusSentenceIndex >= 0) {
                LyricsSentence playingSentence = sentences[FocusSentenceIndex];
                int line = this.GetLineFromCharIndex(playingSentence.StartPos);
                int firstVisibleLine = this.GetLineFromCharIndex(this.GetCharIndexFromPosition(new Point(0, 0)));
                int lastVisibleLine = this.GetLineFromCharIndex(this.GetCharIndexFromPosition(new Point(0, this.ClientSize.Height)));
                int middleVisibleLine = firstVisibleLine + (lastVisibleLine - firstVisibleLine) / 2;
                int scroll = line - middleVisibleLine;
                User32Utility.SendMessage(this.Handle, EM_LINESCROLL, 0, scroll);
            }
        }
        /// <summary>
        /// In sentence-by-sentence mode only sentences up to the focus are shown. With the focus at
        /// -1 none are shown, and with the focus at 2 indices 0 to 2 are shown.
        /// </summary>
        public bool IsSentenceVisible(int index) {
            if (LyricsVisible) {
                if (SentenceBySentence) {
                    if (index <= FocusSentenceIndex)
                        return true;
                    else
                        return false;
                }
                else
                    return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Linear search over the inclusive ranges set by Display. A newline between sentences
        /// belongs to no range and gives -1.
        /// </summary>
        public int GetSentenceIndex(int charIndex) {
            for (int i = 0; i < sentences.Count; i++) {
                if (charIndex >= sentences[i].StartPos && charIndex <= sentences[i].EndPos)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// Scans back to the previous newline and forward to the next. If charIndex is itself on a
        /// newline, start passes end and the result is empty.
        /// </summary>
        public string GetLine(int charIndex) {
            int textLength = this.TextLength;
            if (charIndex < 0 || charIndex >= textLength)
                return string.Empty;
            int start = 0;
            int end = textLength;
            for (int i = charIndex; i >= 0; i--) {
                char c = this.Text[i];
                if (c == '\n') {
                    start = i + 1;
                    break;
                }
            }
            for (int i = charIndex; i < textLength; i++) {
                char c = this.Text[i];
                if (c == '\n') {
                    end = i;
                    break;
                }
            }
            if (end > start)
                return this.Text.Substring(start, end - start);
            else
                return string.Empty;
        }
        /// <summary>
        /// Any non-letter ends the word, so digits and apostrophes break it: from the 'd' in
        /// "don't" this returns "don". A non-letter at charIndex gives an empty string.
        /// </summary>
        public string GetWord(int charIndex) {
            int textLength = this.TextLength;
            if (charIndex < 0 || charIndex >= textLength)
                return string.Empty;
            int start = 0;
            int end = textLength;
            for (int i = charIndex; i >= 0; i--) {
                char c = this.Text[i];
                if (!char.IsLetter(c)) {
                    start = i+1;
                    break;
                }
            }
            for (int i = charIndex; i < textLength; i++) {
                char c = this.Text[i];
                if (!char.IsLetter(c)) {
                    end = i;
                    break;
                }
            }
            if (end > start)
                return this.Text.Substring(start, end - start);
            else
                return string.Empty;
        }
        #endregion
        #region Base
        #region WndProc
        /// <summary>
        /// Messages equal to WindowMessages.SetFocus are answered with a zero result and never
        /// reach the base RichTextBox handler. All other messages pass through.
        /// </summary>
        protected override void WndProc(ref Message msg) {
            if (msg.Msg == (int)WindowMessages.SetFocus) {
                msg.Result = IntPtr.Zero;
            } else {
                base.WndProc(ref msg);
            }
        }
        #endregion
        #endregion
        #region Windows Form Designer generated code
        private void InitializeComponent() {
            // 
            // LyricsDisplayBox
            // 
            this.SuspendLayout();
            this.MaxLength = 0;
            this.ResumeLayout(false);

        }
        #endregion
    }
    /// <summary>
    /// Time is in milliseconds and means something only when Timestamped is set. StartPos and
    /// EndPos form an inclusive character range, valid after Display.
    /// </summary>
    class LyricsSentence {
        public bool Timestamped=false;
        public string Text;
        public uint Time = 0;
        public int StartPos, EndPos;
    }
}
