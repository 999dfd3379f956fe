/*
 * Maps one produced part: its time, result text, description and station, keyed by ID, with a
 * nullable sync flag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Calnoren.Process.DataBase.Models
{
    public class PRODUCT
    {
        [Key]
        public int ID { get; set; }
        public DateTime PRODUCE_TIME { get; set; }
        public string RESULT { get; set; }
        public string DESC { get; set; }
        public string STATION_CODE { get; set; }
        public bool? IS_SYNCED { get; set; }
    }
}
