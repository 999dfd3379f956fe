/*
 * Maps one run event: its time, event type and station, keyed by ID.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Calnoren.Process.DataBase.Models
{
    public class RUNEVENT
    {
        [Key]
        public int ID { get; set; }
        public DateTime EVENT_TIME { get; set; }
        /// <summary>A <see cref="RunEvent_EventType"/> value, stored as int.</summary>
        public int EVENT_TYPE { get; set; }
        public string STATION_CODE { get; set; }
        /// <summary>
        /// Nullable: the manager tests expect a null flag to match an IsSynced filter of either
        /// true or false.
        /// </summary>
        public bool? IS_SYNCED { get; set; }
    }
}
