/*
 * Reads a file as UTF-8 over several frames. Initialize stores the path, block size and callback;
 * Execute starts the Read coroutine; and Read appends one decoded block per frame, then calls
 * OnReadCompleted and removes the component.
 */
#region

using System;
using System.Collections;
using System.IO;
using System.Text;
using BRIRENEX.Common.Logger.Interfaces;
using UnityEngine;

#endregion

namespace BRIRENEX.Common.Helpers
{
    /// <summary>
    /// Reads a file one block per frame and hands its text to the callback, then removes itself.
    /// A missing or unreadable file gives an empty string.
    /// </summary>
    public class ReadFileTask : MonoBehaviour
    {
        private string _filePath;
        private int _blockSize;
        private IReadFileCallback _callback;

        public void Initialize(string filePath, int blockSize, IReadFileCallback callback)
        {
            _filePath = filePath;
            _blockSize = blockSize;
            _callback = callback;
        }

        /// <summary>
        /// Initialize must be called first, and StartCoroutine needs the component's GameObject to
        /// be active.
        /// </summary>
        public void Execute()
        {
            StartCoroutine(Read());
        }

        private IEnumerator Read()
        {
            var text = new StringBuilder();
            FileStream stream = null;
            try
            {
                // A missing file leaves stream null, so the loop is skipped and the callback gets
                // an empty string.
                stream = File.Exists(_filePath) ? new FileStream(_filePath, FileMode.Open, FileAccess.Read) : null;
            }
            catch (Exception ex)
            {
                Debug.Log(string.Format("ReadFileTask: cannot open {0}: {1}", _filePath, ex.Message));
            }
            if (stream != null)
            {
                using (stream)
                {
                    // With a block size of zero, the first Read returns 0 and the result is empty
                    // text.
                    var block = new byte[_blockSize];
                    // A single decoder for the whole file keeps a multi-byte character that is
                    // split across two blocks from being garbled.
                    var decoder = Encoding.UTF8.GetDecoder();
                    while (true)
                    {
                        int bytesRead;
                        try
                        {
                            bytesRead = stream.Read(block, 0, block.Length);
                        }
                        catch (Exception ex)
                        {
                            Debug.Log(string.Format("ReadFileTask: cannot read {0}: {1}", _filePath, ex.Message));
                            // A read error throws away the text gathered so far, so the callback
                            // never gets part of a file.
                            text.Length = 0;
                            break;
                        }
                        if (bytesRead == 0)
                        {
                            break;
                        }
                        var chars = new char[decoder.GetCharCount(block, 0, bytesRead)];
                        decoder.GetChars(block, 0, bytesRead, chars, 0);
                        text.Append(chars);
                        // One block per frame: a 10,000-byte file read in 4,096-byte blocks takes
                        // three frames.
                        yield return null;
                    }
                }
            }
            _callback.OnReadCompleted(text.ToString());
            // Removes only this component; the GameObject it sits on stays.
            Destroy(this);
        }
    }
}
