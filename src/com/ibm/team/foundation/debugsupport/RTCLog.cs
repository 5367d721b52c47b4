/*
 * Parses one collected trace line into display fields for the debug view. The constructor keeps
 * the raw text, then splits it into date, time, component and message. When the message carries a
 * "####" suffix, it also reads request statistics from that suffix. A parsing failure leaves the
 * whole line as the message and traces a warning. Only RawLog, BytesReceived and Duration raise
 * PropertyChanged from their setters; FireChangeEvents lets the owner re-announce the statistic
 * columns after insertion.
 */
namespace com.ibm.team.foundation.debugsupport
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using com.ibm.team.RTC.NET.diagnostic;

    class RTCLog : INotifyPropertyChanged
    {
        public string rawLog;
        public string component;
        public int priority;
        public string generationTime;
        public string date;

        public int bytesReceived;
        public double duration;
        public int requestNumber;
        public int trips;

        public RTCLog(string s)
        {
            // Set first so the raw text is available for filtering, copying and ToString even when
            // parsing fails below.
            this.RawLog = s;
            try
            {
                // Expects "date time component: message". For "d t Comp: hello" the parts are Date
                // "d", GenerationTime "t" and the rest "Comp: hello", which the colon split turns
                // into Component "Comp" and Message " hello". Colons inside the time do no harm,
                // because the time is already separated by this point.
                var messageSplit = s.Split(new char[] { ' ' }, 3);

                Date = messageSplit[0];
                GenerationTime = messageSplit[1];
                string restOfMessage = messageSplit[2];

                // Get the component and message
                var dateMessageSplit = restOfMessage.Split(new char[] { ':' }, 2);
                Component = dateMessageSplit[0];
                Message = dateMessageSplit[1];

                // Two non-empty parts are needed. A message ending in "####" yields one part once
                // empty entries are dropped, and is treated as plain text.
                string[] statsMessageSplit = Message.Split(new string[] { "####" }, 2, StringSplitOptions.RemoveEmptyEntries);

                // If this is a RTC_STATS_LOG log, store the stats message in seperate variables.
                if (statsMessageSplit.Length == 2)
                {
                    Message = statsMessageSplit[0];

                    string statsMessage = statsMessageSplit[1];
                    // For example, the suffix "1:7:0.25:512" gives type 1, request number 7,
                    // duration 0.25 and 512 bytes received. The suffix "2:3" gives type 2 with 3
                    // trips, and any other type is ignored.
                    var statsArguments = statsMessage.Split(new char[] { ':' }, 4, StringSplitOptions.RemoveEmptyEntries);

                    var logType = Int32.Parse(statsArguments[0]);

                    switch (logType)
                    {
                        case 1:
                            RequestNumber = Int32.Parse(statsArguments[1]);
                            Duration = Double.Parse(statsArguments[2]);
                            BytesReceived = Int32.Parse(statsArguments[3]);
                            break;
                        case 2:

                            Trips = Int32.Parse(statsArguments[1]);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Any index or parse error lands here. Fields already set, such as Date or
                // Component, keep their values, while Message is replaced by the full line.
                this.Message = s;
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.Message);
                // don't completely break if the string can't be split (ex. Stack Trace on a single line)
            }
        }
        
        public string RawLog
        {
            get { return this.rawLog; }
            set
            {
                this.rawLog = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("RawLog"));
            }
        }
        
        public string Component { get; set; }
        public int Priority { get; set; }
        public string GenerationTime { get; set; }
        public string Message { get; set; }
        public string Date { get; set; }

        public Int32 BytesReceived
        {
            get { return this.bytesReceived; }
            set
            {
                this.bytesReceived = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("BytesReceived"));
            }
        }
        
        public Double Duration 
        {
            get { return this.duration; }
            set
            {
                this.duration = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Duration"));
            }
        }
        
        public Int32 RequestNumber { get; set; }
        public Int32 Trips { get; set; }

        public override String ToString()
        {
            return this.RawLog;
        }

        //INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        public void FireChangeEvents()
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs("Duration"));
            this.OnPropertyChanged(new PropertyChangedEventArgs("RequestNumber"));
            this.OnPropertyChanged(new PropertyChangedEventArgs("BytesReceived"));
        }
    }
}
