/*
 * Exercises LyricsDisplayBox: parsing timed and untimed lyrics into sentences, picking the focused
 * sentence from a time, colouring and scrolling in following mode, hiding sentences, looking up
 * text at a character, and ignoring the set-focus message. Each test builds a fresh box from
 * literal lyrics and checks its text, times, colours or scroll position.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Prilevo.English.Listening.Client.Controls;
using Prilevo.Windows.UI;
using Xunit;

namespace Prilevo.Tests
{
    public class LyricsDisplayBoxTests
    {
        /// <summary>
        /// A title tag, a 100 ms offset and three time tags; each time becomes milliseconds plus
        /// the offset.
        /// </summary>
        private const string Timed = "[ti:Song]\n[offset:100]\n[00:01.5]First line\n[00:03.25]Second line\n[00:05]Third line\n";

        /// <summary>
        /// Counts OnGotFocus calls and feeds a message straight into WndProc, so the box's handling
        /// of that message shows without a real focus change.
        /// </summary>
        private class FocusProbeBox : LyricsDisplayBox
        {
            public int GotFocusCount;
            protected override void OnGotFocus(EventArgs e) { GotFocusCount++; base.OnGotFocus(e); }
            public void Send(int msg)
            {
                Message m = Message.Create(Handle, msg, IntPtr.Zero, IntPtr.Zero);
                WndProc(ref m);
            }
        }

        /// <summary>
        /// Reads one character's colour by selecting it, which also moves the box's selection.
        /// </summary>
        private static Color ColorAt(LyricsDisplayBox box, int charIndex)
        {
            box.Select(charIndex, 1);
            return box.SelectionColor;
        }

        [Fact]
        public void TimedLyricsBecomeOneTimedSentencePerTagOnItsOwnLine()
        {
            LyricsDisplayBox box = new LyricsDisplayBox();
            box.Lyrics = Timed;
            Assert.True(box.Timestamped);
            Assert.Equal(3, box.SentenceCount);
            // 1.5 s + 100 = 1600, 3.25 s + 100 = 3350 and 5 s + 100 = 5100; the tags are removed
            // and each sentence ends with a newline.
            Assert.Equal(new uint[] { 1600, 3350, 5100 }, box.GetSentenceTimes());
            Assert.Equal("First line\nSecond line\nThird line\n", box.Text);
        }

        [Fact]
        public void UntimedLyricsAreSplitIntoSentences()
        {
            LyricsDisplayBox box = new LyricsDisplayBox();
            box.Lyrics = "Hello world! How are you? Pi is 3.14. Fine\nBye。好";
            Assert.False(box.Timestamped);
            Assert.Empty(box.GetSentenceTimes());
            // Sentences end at '!', '?', a full stop followed by a space, a newline or '。', and
            // that punctuation is dropped; the point in 3.14 has no space after it, so it stays.
            Assert.Equal("Hello world\nHow are you\nPi is 3.14\nFine\nBye\n好\n", box.Text);
            box.Lyrics = "[ti:Song]One! Two\n[ar:Someone]Three? Four";
            Assert.Equal("One\nTwo\nThree\nFour\n", box.Text);
        }

        [Fact]
        public void FocusTimePicksTheLastSentenceNotAfterIt()
        {
            LyricsDisplayBox box = new LyricsDisplayBox();
            box.Lyrics = Timed;
            int changes = 0;
            box.FocusSentenceIndexChanged += delegate { changes++; };
            // 4000 lies between 3350 and 5100, so sentence 1 is chosen and FocusTime reads back as
            // that sentence's start.
            box.FocusTime = 4000;
            Assert.Equal(1, box.FocusSentenceIndex);
            Assert.Equal(3350u, box.FocusTime);
            // 3500 still falls in sentence 1, so the change event doesn't fire again.
            box.FocusTime = 3500;
            Assert.Equal(1, changes);
            // Times before the first sentence or after the last clamp to the first or last
            // sentence.
            box.FocusTime = 0;
            Assert.Equal(0, box.FocusSentenceIndex);
            box.FocusTime = 999999;
            Assert.Equal(2, box.FocusSentenceIndex);

            box.Lyrics = "No times here. None at all";
            // Without times there is nothing to focus, so the index is -1.
            box.FocusTime = 5000;
            Assert.Equal(-1, box.FocusSentenceIndex);
        }

        [Fact]
        public void FollowingModeColoursTheFocusedSentenceAndScrollsItTowardTheMiddle()
        {
            LyricsDisplayBox box = new LyricsDisplayBox();
            box.Size = new Size(200, 60);
            string lyrics = string.Empty;
            for (int i = 0; i < 30; i++)
                lyrics += "[00:" + i.ToString("00") + "]Line " + i + "\n";
            box.Lyrics = lyrics;
            box.FollowingMode = true;
            Assert.Equal(0, User32Utility.GetScrollPos(box.Handle, 1));
            box.FocusTime = 1000;
            Assert.Equal(1, box.FocusSentenceIndex);
            // Until FocusColor is set, the focused sentence is drawn in the fore colour.
            Assert.Equal(box.ForeColor, ColorAt(box, box.GetFirstCharIndexFromLine(1)));
            box.FocusColor = Color.Red;
            // Colours are compared by ARGB because Color.Red is a named colour and would not equal
            // an unnamed one of the same value.
            Assert.Equal(Color.Red.ToArgb(), ColorAt(box, box.GetFirstCharIndexFromLine(1)).ToArgb());
            Assert.Equal(box.ForeColor, ColorAt(box, 0));
            // With 30 lines in a box 60 pixels high, focusing sentence 1 scrolls the vertical bar
            // (bar 1) away from 0.
            Assert.NotEqual(0, User32Utility.GetScrollPos(box.Handle, 1));
        }

        [Fact]
        public void SentenceBySentenceRevealsUpToTheFocusAndLyricsVisibleHidesAll()
        {
            LyricsDisplayBox box = new LyricsDisplayBox();
            box.Lyrics = Timed;
            box.SentenceBySentence = true;
            // Before any sentence is focused, every sentence is hidden by painting its text in the
            // back colour.
            Assert.False(box.IsSentenceVisible(0));
            Assert.Equal(box.BackColor, ColorAt(box, 0));
            box.FocusSentenceIndex = 1;
            Assert.True(box.IsSentenceVisible(1));
            Assert.False(box.IsSentenceVisible(2));
            // Turning the mode off restores the fore colour; setting LyricsVisible to false then
            // hides every sentence the same way.
            box.SentenceBySentence = false;
            Assert.Equal(box.ForeColor, ColorAt(box, 0));
            box.LyricsVisible = false;
            Assert.False(box.IsSentenceVisible(0));
            Assert.Equal(box.BackColor, ColorAt(box, 0));
        }

        [Fact]
        public void LooksUpSentenceLineAndWordAtACharacter()
        {
            LyricsDisplayBox box = new LyricsDisplayBox();
            box.Lyrics = "[00:01]Hello there\n[00:02]it's my friend\n";
            // In this text, index 3 is in sentence 0, index 11 is the newline between the
            // sentences and belongs to neither, and index 12 starts sentence 1.
            Assert.Equal(0, box.GetSentenceIndex(3));
            Assert.Equal(-1, box.GetSentenceIndex(11));
            Assert.Equal(1, box.GetSentenceIndex(12));
            Assert.Equal("Hello there", box.GetLine(2));
            Assert.Equal("Hello", box.GetWord(2));
            Assert.Equal("it's my friend", box.GetLine(20));
            Assert.Equal(string.Empty, box.GetLine(11));
            Assert.Equal(string.Empty, box.GetLine(-1));
            Assert.Equal("friend", box.GetWord(22));
            // The apostrophe splits words: index 15 is the 's' after it, giving "s", while index
            // 14 is the apostrophe itself and gives an empty word, as the end of the text does.
            Assert.Equal("s", box.GetWord(15));
            Assert.Equal(string.Empty, box.GetWord(14));
            Assert.Equal(string.Empty, box.GetWord(box.TextLength));
        }

        [Fact]
        public void SetFocusMessageIsSwallowed()
        {
            FocusProbeBox box = new FocusProbeBox();
            // The message reaches WndProc but OnGotFocus never runs.
            box.Send((int)WindowMessages.SetFocus);
            Assert.Equal(0, box.GotFocusCount);
        }
    }
}
