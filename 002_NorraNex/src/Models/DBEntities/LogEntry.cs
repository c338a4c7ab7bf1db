/*
 * A SQLite log row with date, type, description, and an Uploaded flag that stays false until set.
 */
using System;
using SQLite;

namespace NorraNex.Models.DBEntities
{
    public class LogEntry
    {
        [PrimaryKey, AutoIncrement]
        public int LogEntryId { get; set; }

        public DateTime Date { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public bool Uploaded { get; set; }
    }
}
