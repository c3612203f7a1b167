/*
 * Buffers log messages as JSON lines in a text file under the local folder resolved from the IoC
 * container, and hands full files to a ReadFileTask for upload. WriteLogToFile stamps and appends
 * each message, then counts the write; every 22nd write runs CheckAndSendLog. Outside a 10-second
 * quiet period, CheckAndSendLog rotates the file once it reaches 64 KiB. Rotation copies the file
 * to a timestamped name, deletes the original and reads the copy asynchronously, and
 * OnReadCompleted starts the quiet period. Timestamped copies found at construction are queued,
 * and DeleteLogFile removes the current copy and moves on to the next queued one.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BRIRENEX.Common.Extensions;
using BRIRENEX.Common.Helpers;
using BRIRENEX.Common.Logger.Interfaces;
using BRIRENEX.Common.Logger.Messages;
using BRIRENEX.Common.Logging;
using BRIRENEX.Common.Modularity;
using BRIRENEX.Common.Serialization.Json;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

namespace BRIRENEX.Common.Logger.Base
{
    public abstract class BaseLogger : IBaseLogger, IReadFileCallback
    {
        #region Fields

        /// <summary>
        /// Underscores stand in for ':' and '/' so the time can be part of a file name, and ff adds
        /// hundredths of a second so copies made within one second get different names.
        /// </summary>
        private const string FileCopySuffixDateFormat = "H_mm_ss_ff_d_M_yyyy";

        private const string FileFormatSuffix = ".txt";

        /// <summary>
        /// Minute precision, so entries written within the same minute share one timestamp.
        /// </summary>
        protected const string TimeFormat = "HH:mm d/M/yyyy";

        /// <summary>
        /// Compared with &gt; in SendLogToServerIfNeeded, so the size check runs on every 22nd
        /// write, not every 20th.
        /// </summary>
        protected const int MaxLogsTillServerSend = 20;

        /// <summary>
        /// Measured from the last OnReadCompleted that got content, not from the last check.
        /// </summary>
        protected const float TimeMarginBetweenSendingSecs = 10;

        /// <summary>
        /// 64 KiB is the size at which CheckAndSendLog rotates the file, the block size in
        /// ReadAllTextSynchronous and the limit handed to ReadFileTask.
        /// </summary>
        protected const int MaxFileSizeBytes = 65536;

        private readonly string _fileName;

        /// <summary>
        /// Filled in the constructor with rotated copies left on disk, and drained one path at a
        /// time by HandleNextLogFile.
        /// </summary>
        private readonly Queue<string> _pendingLogFilesQueue = new Queue<string>();

        protected int LogCounter;

        protected LogSourceType LoggerLogType;

        private readonly object _locker = new object();

        /// <summary>
        /// Starts at DateTime.MinValue, so the first check is never postponed; only OnReadCompleted
        /// sets it.
        /// </summary>
        private DateTime _sendToServerTryTime;

        private GameObject _asyncTaskGameObject;

        /// <summary>
        /// Path of the copy currently being read; DeleteLogFile deletes this path.
        /// </summary>
        private string _pendingfilePath;

        #endregion


        #region Ctor.

        protected BaseLogger(LogSourceType logType, string fileName)
        {
            LoggerLogType = logType;
            _fileName = fileName;
            // Without this helper there is no folder to write to, so construction throws, and the
            // exception propagates out of the subclasses' Default getters.
            ILocalFolders fileSystemHelper = IocManager.Default.Resolve<ILocalFolders>();
            if (fileSystemHelper == null)
            {
                Log("BaseLogger -> localFolders is NULL!", false);
                throw new DirectoryNotFoundException("Cannot resolve 'LocalFolders' helper instance.");
            }

            LocalFolderPath = fileSystemHelper.LocalFolder;
            LogFilePath = Path.Combine(LocalFolderPath, fileName + FileFormatSuffix);
            Log(string.Format("BaseLogger: LogFilePath: {0}", LogFilePath), false);
            var directoryInfo = new DirectoryInfo(LocalFolderPath);
            // Matches the copies made by SendPrimaryLogFileToServer, named fileName_time.txt, but
            // not the primary fileName.txt. They are queued in the order GetFiles returns, which
            // is not guaranteed to be sorted.
            FileInfo[] filesInfo = directoryInfo.GetFiles(string.Format("{0}_*", _fileName));
            foreach (FileInfo fileInfo in filesInfo)
            {
                _pendingLogFilesQueue.Enqueue(fileInfo.FullName);
            }
        }

        #endregion


        #region Properties

        protected GameObject AsyncTaskGameObject //Used by ReadFileTask
        {
            get {
                // Built through InitWithLock on _locker with a factory that creates the holder
                // object; each SendFileContentToServer adds another ReadFileTask component to it.
                return _locker.InitWithLock(ref _asyncTaskGameObject, () => _asyncTaskGameObject = new GameObject("BaseLoggerAsyncTaskHolder"));
            }
        }

        /// <summary>
        /// Static, so every logger instance shares it; it is stamped into each message and is null
        /// until set.
        /// </summary>
        public static string ClientPlatform { get; set; }

        public static string ClientVersion { get; set; }

        public string LocalFolderPath { get; set; }

        public string LogFilePath { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Writes to the Unity console only, never to the log file. Errors are wrapped in rich-text
        /// tags so they show bold and red.
        /// </summary>
        protected virtual void Log(string msg, bool isError)
        {
            if (isError) {
                msg = string.Format("<b><color='red'>{0}</color></b>", msg);
            }

            UnityEngine.Debug.Log(msg);
        }

        public string GetLogFileDataTest()
        {
            return ReadAllTextSynchronous(LogFilePath);
        }

        /// <summary>
        /// Trace: LogCounter climbs from 0 to 21 over the first 21 writes; on the 22nd write it
        /// reads 21 &gt; 20, resets to 0 and runs CheckAndSendLog.
        /// </summary>
        private void SendLogToServerIfNeeded()
        {
            if (LogCounter > MaxLogsTillServerSend) {
                LogCounter = 0;
                CheckAndSendLog();
            }
            else {
                LogCounter++;
            }
        }

        protected void CheckAndSendLog() //Public in subclasses
        {
            //Postpones sending logs to server
            if ((DateTime.Now - _sendToServerTryTime).TotalSeconds < TimeMarginBetweenSendingSecs) {
                return;
            }
            // Below 64 KiB the file is left to grow; at or above it, the whole file is rotated and
            // sent. A missing file is only logged as an error and is not created here.
            try {
                var fileInfo = new FileInfo(LogFilePath);
                if (fileInfo.Exists) {
                    Log(string.Format("at BaseLogger: at SendLogToServerIfNeeded: LoggerType = {0}  file exists - length =  {1}",
                                      LoggerLogType, fileInfo.Length), false);
                    if (fileInfo.Length < MaxFileSizeBytes) {
                        return;
                    }
                    SendPrimaryLogFileToServer();
                }
                else {
                    Log("Log file doesn't exists!", true);
                }
            }
            catch (Exception ex) {
                Log(string.Format("at BaseLogger: at SendExceptionToServerIfNeeded: LoggerType = {0} exception: {1} \nStackTrace: {2}", LoggerLogType, ex.Message, ex.StackTrace), true)
                    ;
            }
        }

        private void SendFileContentToServer(string filePath)
        {
            // ReadFileTask needs a GameObject to live on, hence the holder object; this logger is
            // passed as the IReadFileCallback that receives the text.
            var readFileTask = AsyncTaskGameObject.AddComponent<ReadFileTask>();
            readFileTask.Initialize(filePath, MaxFileSizeBytes, this);
            readFileTask.Execute();
        }

        public void OnReadCompleted(string resultStr) // implements IReadFileCallback
        {
            // A result of 0 or 1 characters counts as nothing read and leaves the quiet period
            // unchanged; otherwise the time is recorded and CheckAndSendLog does nothing for the
            // next 10 seconds.
            if (resultStr.Length < 2) {
                return;
            }
            _sendToServerTryTime = DateTime.Now;
        }

        /// <summary>
        /// With isErroneous true the current copy stays on disk and is not queued again; in both
        /// cases the next queued copy is started.
        /// </summary>
        protected void DeleteLogFile(bool isErroneous)
        {
            try {
                if (!isErroneous) {
                    DeleteFile(_pendingfilePath);
                }
                HandleNextLogFile();
            }
            catch (Exception ex) {
                Log(string.Format("at BaseLogger: at OnUserLogEvent: LoggerType = {0} exception: {1}", LoggerLogType,
                                  ex.Message), true);
            }
        }

        /// <summary>
        /// Returns when no copies are waiting; otherwise it skips null or empty entries and starts
        /// reading the first real path, which becomes _pendingfilePath.
        /// </summary>
        private void HandleNextLogFile()
        {
            if (_pendingLogFilesQueue.Count == 0) {
                return;
            }
            while (_pendingLogFilesQueue.Count > 0) {
                _pendingfilePath = _pendingLogFilesQueue.Dequeue();
                if (!_pendingfilePath.IsNullOrEmpty()) {
                    break;
                }
            }
            SendFileContentToServer(_pendingfilePath);
        }

        protected void SendPrimaryLogFileToServer()
        {
            var logFile = new FileInfo(LogFilePath);
            // With no primary file there is nothing to rotate, so a leftover copy from the queue
            // is sent instead.
            if (!logFile.Exists) {
                HandleNextLogFile();
                return;
            }
            string filePath = Path.Combine(LocalFolderPath, _fileName) + "_" + DateTime.Now.ToString(FileCopySuffixDateFormat) + FileFormatSuffix;
            logFile.CopyTo(filePath);
            // Deleting the original makes the next WriteLogToFile start a fresh file with an
            // opening bracket, so new entries do not go into the copy being sent.
            DeleteFile(LogFilePath);
            _pendingfilePath = filePath;
            SendFileContentToServer(filePath);
        }

        //Called by subclasses
        protected void WriteLogToFile(BaseLogMessage logMessage)
        {
            try {
                // These three fields are overwritten here, so values set by the caller are not
                // kept.
                logMessage.TimeStamp = DateTime.Now.ToString(TimeFormat);
                logMessage.ClientVersion = ClientVersion;
                logMessage.ClientPlatform = ClientPlatform;
                if (!Directory.Exists(LocalFolderPath)) {
                    Directory.CreateDirectory(LocalFolderPath);
                }
                var file = new FileInfo(LogFilePath);
                // A new or empty file first gets a "[" line; after that, each message is one JSON
                // object per line followed by a comma, and no closing bracket is written here.
                if (!file.Exists) {
                    using (StreamWriter sw = file.CreateText()) {
                        sw.WriteLine("[");
                        sw.Flush();
                    }
                }
                else {
                    if (file.Length == 0) {
                        using (StreamWriter sw = file.AppendText()) {
                            sw.WriteLine("[");
                            sw.Flush();
                        }
                    }
                }
                using (StreamWriter sw = file.AppendText()) {
                    sw.WriteLine(JsonMapper.Default.ToJson(logMessage) + ",");
                }
            }
            catch (Exception ex) {
                Log(string.Format("at BaseLogger: at WriteLogToFile: LoggerType = {0} exception: {1}", LoggerLogType, ex.Message),
                    true);
            }
            finally {
                // Runs in finally, so a failed write still counts toward the 22-write cycle.
                SendLogToServerIfNeeded();
            }
        }

        /// <summary>
        /// Reads in blocks of MaxFileSizeBytes, decodes each block as UTF-8 and appends it. A
        /// missing file, a caught exception and an empty file all return an empty string.
        /// </summary>
        private string ReadAllTextSynchronous(string logFilePath)
        {
            string fileContent = string.Empty;
            try {
                var fileInfo = new FileInfo(logFilePath);
                if (fileInfo.Exists) {
                    using (
                        var objFileStream = new FileStream(logFilePath, FileMode.Open))
                    {
                        var strByteBlockSync = new byte[MaxFileSizeBytes];
                        int bytesRead;
                        while ((bytesRead = objFileStream.Read(strByteBlockSync, 0, strByteBlockSync.Length)) > 0) {
                            fileContent += Encoding.GetEncoding("utf-8").GetString(strByteBlockSync, 0, bytesRead);
                        }
                    }
                }
            }
            catch (Exception ex) {
                Log(string.Format("There was an error reading log file! LogFilePath = {0}\n{1}", LogFilePath, ex), true);
            }
            return fileContent;
        }

        /// <summary>
        /// A missing file is ignored and delete errors are only logged, so no exception leaves this
        /// method.
        /// </summary>
        private void DeleteFile(string logFilePath)
        {
            try {
                var fileInfo = new FileInfo(logFilePath);
                if (!fileInfo.Exists) {
                    return;
                }
                fileInfo.Delete();
            }
            catch (Exception ex) {
                Log(string.Format("There was an error deleting the log file! LogFilePath = {0}\n{1}", LogFilePath, ex), true);
            }
        }
        #endregion
    }
}
