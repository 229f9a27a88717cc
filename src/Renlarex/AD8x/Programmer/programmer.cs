/*
 * Drives a firmware update of a networked device and reports its course through four events
 * declared on a shared base class. AdProgrammer first sends an HTTP request to the device, then
 * opens a TCP connection on port 23 and runs three threads together. The calling thread writes
 * commands chosen by the current download state; a reader thread splits incoming bytes into
 * responses and tracks XON/XOFF pauses; a response thread advances that state from the replies. A
 * timer aborts the session when replies stop. EscProgrammer instead runs an external flashing
 * tool, reads its percentage output, and restarts it after connection timeouts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.IO;

namespace Renlarex.AD8x.Programmer {
    /// <summary>
    /// Base for both programmers: subclasses report status text, progress, completion and errors
    /// only through these protected helpers, so callers subscribe once to the events.
    /// </summary>
    public class Programmer {

        // **** EVENTS

        public event EventHandler<ProgressEventArgs> ProgressUpdate;
        public event EventHandler<CompleteEventArgs> Completed;
        public event EventHandler<StatusUpdateEventArgs> Status;
        public event EventHandler<ProgrammerErrorEventArgs> Error;

        /// <summary>
        /// Each helper copies the event into a local before the null check, so a handler removed on
        /// another thread between the check and the call cannot cause a null invocation. Events are
        /// raised on whichever thread calls the helper, including timer, reader and process-output
        /// threads.
        /// </summary>
        protected void updateStatus(string status) {
            EventHandler<StatusUpdateEventArgs> handler = Status;
            if (handler != null) {
                handler(this, new StatusUpdateEventArgs(status));
            }
        }

        /// <summary>
        /// Both subclasses pass progress on a 0 to 1000 scale, tenths of a percent, not 0 to 100.
        /// </summary>
        protected void updateProgress(int progress) {
            EventHandler<ProgressEventArgs> handler = ProgressUpdate;
            if (handler != null) {
                handler(this, new ProgressEventArgs(progress));
            }
        }

        protected void done(string message) {
            EventHandler<CompleteEventArgs> handler = Completed;
            if (handler != null) {
                handler(this, new CompleteEventArgs(message));
            }
        }

        /// <summary>
        /// quit tells handlers whether the session is over; AdProgrammer passes false only from its
        /// reply timeout, EscProgrammer only for connection failures.
        /// </summary>
        protected void error(string error, bool quit) {
            EventHandler<ProgrammerErrorEventArgs> handler = Error;
            if (handler != null) {
                handler(this, new ProgrammerErrorEventArgs(error, quit));
            }
        }
    }

    public class AdProgrammer : Programmer, IDisposable {

        enum DownloadState {
            outOfService,
            checkingModel,
            sendingBoot,
            waitingForBootloader,
            settingUpdateFlag,
            sendingDownloadStart,
            sendingData,
            waitingForWriteComplete,
            waitingForUpdateComplete,
            settingUpdateCompleteFlag,
            updateComplete,
            waitingForLaunch,
            launched,
            aborted
        }

        /// <summary>
        /// Written by the calling thread's send loop, by the response thread as replies arrive and
        /// by the timeout timer through Abort, so each side acts on whatever the other last set.
        /// </summary>
        private DownloadState _state = DownloadState.checkingModel;
        private bool _bypassModelCheck = false;
        private NetworkStream _stream = null;
        /// <summary>
        /// Set and cleared by the reader thread when the device sends XOFF or XON; while true the
        /// send loop writes nothing but keeps looping.
        /// </summary>
        private bool _xonPause = false;
        private Thread _readThread = null;
        private Thread _responseThread = null;
        private bool _readDone = false;
        private bool _readResponsesDone = false;
        private System.Threading.Timer _timeoutTimer = null;
        /// <summary>
        /// Filled by the reader thread and drained by the response thread; enqueue and dequeue both
        /// happen under _responseLock.
        /// </summary>
        private Queue<string> _responses = new Queue<string>();
        private object _responseLock = new object();
        /// <summary>
        /// Signalled whenever a complete response is queued, so the response thread can block
        /// instead of polling the queue.
        /// </summary>
        private ManualResetEvent _responseWaitEvent = new ManualResetEvent(false);

        /// <summary>
        /// Blocks the caller until the device reports launch, the session aborts or an exception
        /// occurs. The download-start HTTP request is sent first, and its failure is ignored, so
        /// the TCP session is attempted regardless.
        /// </summary>
        public bool Program(string target, string adBinary, bool bypassModelCheck) {

            setDownloadFlag(target);

            _bypassModelCheck = bypassModelCheck;
            // The callback is armed only by Change calls; when it fires it aborts the session and
            // raises a non-fatal error.
            _timeoutTimer = new System.Threading.Timer(timeout);

            _readThread = new Thread(Read);
            _readThread.IsBackground = true;
            _readThread.Name = "AdProgrammer.ReadThread";

            _responseThread = new Thread(ReadResponses);
            _responseThread.IsBackground = true;
            _responseThread.Name = "AdProgrammer.ResponseThread";

            bool checksumMismatched = false;
            // The first reply gets 30 seconds, which covers the connect and model query; after
            // that each batch of replies re-arms the timer for 10 seconds.
            _timeoutTimer.Change(30000, Timeout.Infinite);
            try {
                bool finished = false;
                TcpClient client = new TcpClient(target, 23);
                _stream = client.GetStream();

                _readThread.Start();
                _responseThread.Start();

                updateStatus("Connecting...");
                // The file is read once just to count lines, so the send loop can turn lines sent
                // into a percentage.
                int count = 0;
                using (StreamReader reader = new StreamReader(adBinary)) {
                    while (!reader.EndOfStream) {
                        reader.ReadLine();
                        count++;
                    }
                }

                int counter = 0;

                using (StreamReader reader = new StreamReader(adBinary)) {
                    string outLine = string.Empty;

                    // Each pass sends at most one line, chosen by the state the response thread
                    // last set; states with no case here send nothing and just wait for a reply.
                    while (_state != DownloadState.aborted && !finished) {
                        if (!_xonPause) {

                            switch (_state) {
                                case DownloadState.checkingModel:

                                    // The first pass sends the model query; a later pass that
                                    // finds it already in outLine moves on to outOfService, so the
                                    // flow continues even without a model reply.
                                    if (outLine.StartsWith("MODEL")) {
                                        _state = DownloadState.outOfService;
                                    }
                                    else {
                                        outLine = "MODEL" + '\n';
                                    }

                                    break;

                                case DownloadState.outOfService:

                                    _state = DownloadState.sendingBoot;
                                    outLine = "*BOOT" + '\n';

                                    break;

                                case DownloadState.sendingBoot:

                                    _state = DownloadState.waitingForBootloader;
                                    outLine = string.Empty;

                                    break;

                                // The single U is resent on every 200 ms pass until the response
                                // thread recognises a bootloader reply and moves to
                                // sendingDownloadStart.
                                case DownloadState.waitingForBootloader:

                                    outLine = "U";

                                    break;

                                // Resent each pass until a reply containing pf+ switches to
                                // sendingData.
                                case DownloadState.sendingDownloadStart:

                                    outLine = "pf" + '\n';

                                    break;

                                // Data goes out one file line at a time: after each line the loop
                                // waits in waitingForWriteComplete until a reply containing a dot
                                // returns it here. At end of file it waits for the completion
                                // prompt instead.
                                case DownloadState.sendingData:

                                    if (!reader.EndOfStream) {
                                        outLine = reader.ReadLine() + '\n';
                                        _state = DownloadState.waitingForWriteComplete;

                                        counter++;
                                        // With 200 lines and counter 50, percent is 25 and value
                                        // is 250 on the 0 to 1000 progress scale.
                                        int percent = (100 * counter) / count;
                                        int value = (1000 * counter) / count;
                                        updateProgress(value);
                                        updateStatus("Programming..." + percent + "%");
                                    }
                                    else {
                                        _state = DownloadState.waitingForUpdateComplete;
                                        outLine = string.Empty;
                                    }


                                    break;

                                case DownloadState.waitingForWriteComplete:

                                    outLine = string.Empty;

                                    break;

                                case DownloadState.waitingForUpdateComplete:

                                    outLine = string.Empty;

                                    break;

                                // Reached when the response thread sees the final prompt; the g
                                // command is sent once and launch is then awaited.
                                case DownloadState.updateComplete:

                                    outLine = "g" + '\n';
                                    _state = DownloadState.waitingForLaunch;
                                    updateStatus("Finishing...");

                                    break;

                                case DownloadState.launched:

                                    outLine = string.Empty;
                                    finished = true;         // End programming loop.

                                    break;
                                case DownloadState.aborted:

                                    finished = true;

                                    break;
                            }

                            // An empty outLine means nothing to send on this pass, which is how
                            // the waiting states stay silent.
                            if (string.Empty != outLine) {
                                byte[] buffer = Encoding.ASCII.GetBytes(outLine);
                                _stream.Write(buffer, 0, buffer.Length);
                            }
                        }

                        // Outside the data transfer the loop paces itself at 200 ms per pass;
                        // during transfer it only yields, so lines follow write acknowledgements
                        // with little delay.
                        if (DownloadState.sendingData != _state && DownloadState.waitingForWriteComplete != _state) {
                            Thread.Sleep(200);
                        }
                        else {
                            Thread.Sleep(0);
                        }
                    }
                }

                // After an abort, stop has already been run by Abort and the timeout or model
                // check has already reported the error, so no completion is raised.
                if (_state != DownloadState.aborted) {
                    stop();                                    // Cleanup threads.
                    updateStatus("Done.");
                    done("Done.");
                }
            }
            catch(SocketException ex) {
                // A failed connect or socket write ends the session with a fatal error.
                error("Socket Error during update.", true);
            }
            catch (Exception ex) {
                stop();                                        // Cleanup threads.
                error("Error during update. " + ex.Message, true);
            }
            return checksumMismatched;
        }

        /// <summary>
        /// Runs until stop sets _readDone. Bytes are read one at a time so that flow-control bytes
        /// take effect as soon as they arrive. An inner loop drains whatever is available.
        /// </summary>
        private void Read() {

            byte[] buffer = new byte[1];
            StringBuilder sb = new StringBuilder();

            while (!_readDone) {
                try {

                    while (!_readDone && _stream.DataAvailable) {

                        int len = _stream.Read(buffer, 0, 1);
                        for (int i = 0; i < len; ++i) {
                            // 17 and 19 are the ASCII XON and XOFF flow-control bytes; they pause
                            // and resume the send loop but are still appended to the response
                            // text.
                            if (buffer[i] == 17) {
                                _xonPause = false;
                            }
                            if (buffer[i] == 19) {
                                _xonPause = true;
                            }
                        }

                        // CR and LF are dropped from the text, so a response never contains line
                        // breaks.
                        if (13 != buffer[0] && 10 != buffer[0]) {
                            sb.Append(Encoding.ASCII.GetString(buffer, 0, len));
                        }

                        // A response ends at CR, at a '>' prompt, or at a dot except while waiting
                        // for the bootloader, where dots do not end a response. The dot or '>' has
                        // already been appended, which is what the response thread later matches
                        // with Contains.
                        if (13 == buffer[0] || (DownloadState.waitingForBootloader != _state && '.' == buffer[0]) || '>' == buffer[0]) {
                            lock (_responseLock) {
                                _responses.Enqueue(sb.ToString());
                                sb = new StringBuilder();
                                _responseWaitEvent.Set();
                            }
                        }
                    }
                }
                catch (TimeoutException) {
                    // do nothing...
                }
                catch (ObjectDisposedException) {
                    // stop() closed the event or the stream; _readDone ends the loop.
                }
            }
        }

        /// <summary>
        /// Consumes queued responses and advances _state; it never writes to the device, so the
        /// send loop acts on the new state on its next pass.
        /// </summary>
        private void ReadResponses() {
            while (!_readResponsesDone) {
                try {
                    // The one-second wait lets the loop notice _readResponsesDone even when no
                    // data arrives.
                    if (_responseWaitEvent.WaitOne(1000)) {
                        // Any reply re-arms the 10-second timeout, so only a silent device
                        // triggers the abort.
                        _timeoutTimer.Change(10000, Timeout.Infinite);
                        while (!_readResponsesDone && _responses.Count > 0) {
                            string response = string.Empty;
                            lock (_responseLock) {
                                // The event is reset under the same lock the reader uses to
                                // enqueue and set it, so a response queued after this reset
                                // signals the event again and is not missed.
                                _responseWaitEvent.Reset();
                                response = _responses.Dequeue();
                            }

                            if (string.Empty != response) {
                                switch (_state) {
                                    case DownloadState.checkingModel:
                                        // With the bypass flag or an AD-8x reply the update goes
                                        // ahead; an AD-4x reply aborts with a fatal error; any
                                        // other reply also goes ahead.
                                        if (response.Contains("AD-8x") || _bypassModelCheck) {
                                            _state = DownloadState.sendingBoot;
                                        }
                                        else if (response.Contains("AD-4x")) {
                                            Abort();
                                            error("Use AD4xUpdate to update an AD-4x!", true);
                                        }
                                        else {
                                            _state = DownloadState.sendingBoot;
                                        }

                                        break;

                                    case DownloadState.sendingBoot:
                                    case DownloadState.waitingForBootloader:

                                        // Either a bootloader banner or an echo of the boot or
                                        // model command starts the download command; an
                                        // unrecognised-command reply sends the flow back to resend
                                        // *BOOT.
                                        if (response.Contains("c45b2 v") || response.Contains("BOOT2")) {
                                            _state = DownloadState.sendingDownloadStart;
                                        }
                                        else if (response.Contains("*BOOT-") || response.Contains("MODEL-")) {
                                            _state = DownloadState.sendingDownloadStart;
                                        }
                                        else if (response.StartsWith("#?")) {   // Command was not recognized, return to out of service
                                            _state = DownloadState.outOfService;
                                        }

                                        break;

                                    case DownloadState.sendingDownloadStart:

                                        if (response.Contains("pf+")) {
                                            _state = DownloadState.sendingData;
                                        }

                                        break;

                                    case DownloadState.sendingData:

                                        if (response.Contains("+")) {
                                            _state = DownloadState.waitingForUpdateComplete;
                                        }

                                        break;

                                    case DownloadState.waitingForWriteComplete:

                                        // A dot acknowledges one written line and releases the
                                        // next.
                                        if (response.Contains(".")) {
                                            _state = DownloadState.sendingData;
                                        }

                                        break;

                                    case DownloadState.waitingForUpdateComplete:

                                        // The '>' prompt after the last line marks the data
                                        // written.
                                        if (response.Contains(">")) {
                                            _state = DownloadState.updateComplete;
                                        }

                                        break;

                                    case DownloadState.waitingForLaunch:

                                        if (response.Contains("g+")) {
                                            _state = DownloadState.launched;
                                        }

                                        break;
                                }
                            }
                        }
                    }
                    else {
                        _responseWaitEvent.Reset();
                    }
                }
                catch (TimeoutException) {

                }
                catch (Exception ex) { }
            }
        }

        /// <summary>
        /// Runs on a timer thread; the error is non-fatal so handlers are told the programming did
        /// not finish rather than that it failed to start.
        /// </summary>
        private void timeout(object state) {
            Abort();
            error("Programming unable to finish.", false);
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed = false;
        /// <summary>
        /// Every cleanup step has its own try block so a failure in one, or a field never set
        /// because Program was not called, does not skip the rest.
        /// </summary>
        protected virtual void Dispose(bool disposing) {

            if (disposed) {
                return;
            }

            if (disposing) {
                try {
                    // Each thread gets one second to end on its own before Thread.Abort is used.
                    if (!_responseThread.Join(1000)) {
                        _responseThread.Abort();
                    }
                }
                catch (Exception ex) {
                }

                try {
                    if (!_readThread.Join(1000)) {
                        _readThread.Abort();
                    }
                }
                catch (Exception ex) {
                }

                try {
                    _stream.Close();
                }
                catch (Exception ex) {
                }

                try {
                    _responseWaitEvent.Close();
                }
                catch (Exception ex) {
                }

                try {
                    _timeoutTimer.Dispose();
                }
                catch (Exception ex) { 
                }
            }

            disposed = true;
        }

        /// <summary>
        /// Setting aborted first ends the send loop on its next pass; stop then halts the timer and
        /// the threads.
        /// </summary>
        internal void Abort() {
            _state = DownloadState.aborted;
            stop();
        }

        /// <summary>
        /// Stops the timeout first so it cannot fire during cleanup, then raises both done flags
        /// that the worker loops check. Threads get up to one second each to finish before the
        /// stream is closed.
        /// </summary>
        private void stop() {
            _timeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _readDone = true;
            _readResponsesDone = true;

            try {
                if (_responseThread.IsAlive) {
                    _responseThread.Join(1000);
                    // The wait event is closed only after the response thread has had time to
                    // leave WaitOne.
                    _responseWaitEvent.Close();
                }
            }
            catch (Exception ex) { }

            try {
                if (_readThread.IsAlive) {
                    _readThread.Join(1000);
                }
            }
            catch (Exception ex) { }

            try {
                _stream.Close();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Returns true only when a TCP connection to port 23 succeeds within one second; a
        /// timeout, refusal or invalid address all return false.
        /// </summary>
        internal static bool TestAddress(string ipaddress) {

            bool address = false;

            try {
                using (TcpClient tcpClient = new TcpClient()) {
                    IAsyncResult result = tcpClient.BeginConnect(ipaddress, 23, null, null);
                    WaitHandle handle = result.AsyncWaitHandle;
                    try {
                        // BeginConnect with a bounded wait gives a one-second limit that the
                        // synchronous connect does not offer.
                        if (!result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(1), false)) {
                            tcpClient.Close();
                            throw new TimeoutException();
                        }
                        tcpClient.EndConnect(result);
                        address = tcpClient.Connected;
                        tcpClient.Close();
                    }
                    finally {
                        handle.Close();
                    }
                }
            }
            catch (Exception exception) {
            }

            return address;
        }

        /// <summary>
        /// Returns true only when the status page loads and the character at index 31 is '1'; a
        /// network error, a timeout, or a page shorter than 32 characters all return false.
        /// </summary>
        internal static bool IsRebootNeeded(string ipaddress) {
            bool result = false;

            try {
                Uri url = new Uri("http://" + ipaddress + "/rtidlstatus.shtml");
                System.Net.HttpWebRequest web = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                web.MaximumAutomaticRedirections = 2;
                web.MaximumResponseHeadersLength = 2;
                web.Timeout = 5000;

                web.Credentials = System.Net.CredentialCache.DefaultCredentials;

                System.Net.HttpWebResponse webResponse = (System.Net.HttpWebResponse)web.GetResponse();

                System.IO.Stream readStream = webResponse.GetResponseStream();

                System.IO.StreamReader reader = new System.IO.StreamReader(readStream, Encoding.UTF8);

                string statusPage = reader.ReadToEnd();

                webResponse.Close();
                reader.Close();

                result = (statusPage[31] == '1');
            }
            catch (Exception ex) {
            }

            return result;
        }

        /// <summary>
        /// Sends the download-start request with a five-second timeout; the reply is read and every
        /// error is swallowed, so the download proceeds whatever the outcome.
        /// </summary>
        private void setDownloadFlag(string target) {
            try {
                Uri url = new Uri("http://" + target + "/renlarex_dl_start.cgi");
                System.Net.HttpWebRequest web = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                web.MaximumAutomaticRedirections = 2;
                web.MaximumResponseHeadersLength = 2;
                web.Timeout = 5000;

                web.Credentials = System.Net.CredentialCache.DefaultCredentials;

                System.Net.HttpWebResponse webResponse = (System.Net.HttpWebResponse)web.GetResponse();

                System.IO.Stream readStream = webResponse.GetResponseStream();

                System.IO.StreamReader reader = new System.IO.StreamReader(readStream, Encoding.UTF8);

                string sResponse = reader.ReadToEnd();

                bool result = (sResponse == "<!--ok-->");

                webResponse.Close();
                reader.Close();
            }
            catch (Exception ex) {
            }
        }
    }

    /// <summary>
    /// Runs eflash.exe from the temp folder and tracks its progress output. A watchdog timer
    /// restarts the tool after a connection timeout or reports an error after a stall.
    /// </summary>
    class EscProgrammer : Programmer, IDisposable {
        enum State {
            connecting, 
            programming,
            finishing,
            error,
            retry
        }
        private bool disposed;
        private readonly string _target;
        private readonly string _mac;
        private readonly string _binary;
        private System.Diagnostics.Process _process;
        private readonly System.Threading.Timer _timeoutTimer;
        /// <summary>
        /// Counts connection timeouts. Retries continue while it stays below the number of local
        /// IPv4 addresses: with three addresses the tool is started at most three times, with none
        /// only once.
        /// </summary>
        private int _hostsIndex = 0;
        private readonly List<string> _hosts = new List<string>();

        private State _state = State.retry;

        /// <summary>
        /// Collects this machine's IPv4 addresses, in reversed order, only to size the retry
        /// budget. Name-resolution failures leave the list empty.
        /// </summary>
        public EscProgrammer(string target, string macAddress, string escBinary) {
            try { 
                System.Net.IPHostEntry host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
                foreach(System.Net.IPAddress ip in host.AddressList) {
                    if(ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) {
                        _hosts.Add(ip.ToString());
                    }
                }
                _hosts.Reverse();
            }
            catch(Exception ex) {
                // Do Nothing. _hosts will be empty
            }

            _target = target;
            _mac = macAddress;
            _binary = escBinary;
            _timeoutTimer = new System.Threading.Timer(timeout);
        }

        /// <summary>
        /// Fires after 20 seconds without progress. A timeout while connecting becomes a retry
        /// while the budget lasts; any other timeout ends the session. The tool is then killed so
        /// WaitForExit in Program returns.
        /// </summary>
        private void timeout(object state) {
            if (State.connecting == _state) {
                if (++_hostsIndex < _hosts.Count) {
                    _state = State.retry;
                }
                else {
                    reportError();
                }
            }
            else {
                reportError();
            }
            try {
                if (_process != null && !_process.HasExited) {
                    _process.Kill();
                }
            }
            catch (Exception ex) { 
                // Just stop the process.
            }
        }

        /// <summary>
        /// Drops any double quotes inside the value before wrapping it, so a value cannot split the
        /// command line; a"b becomes "ab" and null becomes "".
        /// </summary>
        private static string quoteArgument(string value) {
            return "\"" + (value ?? string.Empty).Replace("\"", string.Empty) + "\"";
        }

        /// <summary>
        /// Blocks until the tool run ends in a state other than retry. Only the timeout callback
        /// sets retry, so each further run follows a connection timeout.
        /// </summary>
        public void Program() {

            while (State.retry == _state) {
                try {
                    _state = State.connecting;
                    _timeoutTimer.Change(20000, Timeout.Infinite);
                    string tempLocation = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "eflash.exe");
                    System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(tempLocation, " -i " + quoteArgument(_target) + " -m " + quoteArgument(_mac) + " " + quoteArgument(_binary));
                    updateStatus("Updating Web UI...");
                    startInfo.CreateNoWindow = true;
                    startInfo.UseShellExecute = false;
                    startInfo.RedirectStandardOutput = true;
                    // Output lines are handled on a process thread while this thread waits for
                    // exit; the watchdog is disarmed as soon as the tool exits.
                    using (_process = System.Diagnostics.Process.Start(startInfo)) {
                        _process.OutputDataReceived += process_OutputDataReceived;
                        _process.BeginOutputReadLine();
                        _process.WaitForExit();
                        _timeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);
                        // The tool exited without reaching 100%, a reported error or a retry.
                        if (State.finishing != _state && State.error != _state && State.retry != _state) {
                            reportError();
                        }
                        // The one-second pause gives the device a moment before a retry starts the
                        // tool again.
                        Thread.Sleep(1000);
                    }
                    _process = null;
                }
                catch (Exception ex) {
                    error("Error during update. " + ex.Message, true);
                    _state = State.error;
                }
            }
        }

        /// <summary>
        /// Only connection failures are non-fatal; setting error afterwards stops retries and makes
        /// the output handler ignore further lines.
        /// </summary>
        private void reportError() {
            switch(_state) {
                case State.connecting:
                case State.retry:
                    error("Unable to connect.", false);
                    break;

                case State.programming:
                    error("Programming interrupted.", true);
                    break;

                case State.finishing:
                    error("Programming unable to finish.", true);
                    break;

            }
            _state = State.error;
        }

        /// <summary>
        /// Only lines starting with % Complete: count. For example, % Complete: 45% splits at the
        /// colon, the trim leaves 45, and progress becomes 450. Zero or unparsable values leave the
        /// state unchanged, so the tool is still treated as connecting.
        /// </summary>
        private void process_OutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs outLine) {
            if (_state != State.error && !String.IsNullOrEmpty(outLine.Data) && outLine.Data.StartsWith("% Complete:")) {
                string[] status = outLine.Data.Split(':');
                string percentStr = status[1].Trim(new char[] { '\b', ' ', '%' });
                int percentValue;
                if (int.TryParse(percentStr, out percentValue) && 0 < percentValue) {
                    _state = State.programming;
                    // Each positive reading re-arms the 20-second watchdog, so only a stalled tool
                    // times out.
                    _timeoutTimer.Change(20000, Timeout.Infinite);
                    updateProgress(10 * percentValue);
                    // At 100 the session is reported done from here, before the tool exits;
                    // Program then sees finishing and raises no error.
                    if (100 == percentValue) {
                        updateStatus("Updating Web UI - Finishing...");
                        _state = State.finishing;
                        _timeoutTimer.Change(20000, Timeout.Infinite);
                        done("Done");
                    }
                    else {
                        updateStatus("Updating Web UI - Progress..." + percentValue + "%");
                    }
                }
            }
        }
        /// <summary>
        /// Stops the watchdog and kills a tool that is still running, ignoring failures from a
        /// process that has already exited.
        /// </summary>
        protected void Dispose(bool disposing) {
            if (disposed) {
                return;
            }

            if (disposing) {
                _timeoutTimer.Dispose();
                try {
                    if (_process != null && !_process.HasExited) {
                        _process.Kill();
                    }
                }
                catch (Exception ex) {
                    // Just stop the process.
                }
                _process = null;
            }
        }

        public void Dispose() { 
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only marks the state; a running tool is not killed, but Program will not retry and later
        /// output is ignored.
        /// </summary>
        internal void Abort() {
            _state = State.error;
        }
    }
}
