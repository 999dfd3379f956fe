/*
 * Maps one alarm row: its raise time, source, description and station, keyed by ID, with a
 * nullable sync flag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Calnoren.Process.DataBase.Models
{
    public class ALARM
    {
        [Key]
        public int ID { get; set; }
        public DateTime ALARM_RAISE_TIME { get; set; }
        public string ALARM_SOURCE { get; set; }
        public string ALARM_DESCRIPTION { get; set; }
        public string STATION_CODE { get; set; }
        public bool? IS_SYNCED { get; set; }
    }
}
