/*
 * Builds throwaway SQLite files for the HHNew tests. NewFolder hands out a unique temporary
 * directory. Exec opens a new connection for each statement and binds its values by position as
 * @p0, @p1 and so on, and Count reads a table's row count the same way. MakeLibrary rebuilds the
 * isotope library at LibraryPath from nothing, and MakeBackgroundAndCalibration adds two
 * background rows and two calibration rows to a given file. Every helper opens and closes its own
 * connection, so the only order needed is that a table is created before rows go into it.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace Tests.HHNew
{
    /// <summary>
    /// Makes the SQLite files that the detector and the library tool would have written.
    /// </summary>
    static class Db
    {
        public static string LibraryPath
        {
            // Path.Combine inserts the separator itself, so this is always a Database folder
            // inside the base directory, whether or not that directory ends in a separator.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "SwLibrary.sql"); }
        }

        public static string NewFolder()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each call yields a new folder
            // under the system temp path.
            var dir = Path.Combine(Path.GetTempPath(), "hhnew-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Runs one statement, the values bound as @p0, @p1 and so on.
        /// </summary>
        public static void Exec(string file, string sql, params object[] values)
        {
            // When the file does not exist yet, SQLite creates it on open, which is how the Make
            // helpers produce new databases.
            using (var conn = new SQLiteConnection("Data Source=" + file))
            {
                conn.Open();
                var command = new SQLiteCommand(sql, conn);
                // Binding is positional: the first value becomes @p0 and the third @p2, so a
                // statement that names @p4 needs five values.
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                command.ExecuteNonQuery();
            }
        }

        public static long Count(string file, string table)
        {
            using (var conn = new SQLiteConnection("Data Source=" + file))
            {
                conn.Open();
                // SQLite returns count(*) as a 64-bit integer, hence the cast to long. The table
                // name is spliced into the text because identifiers cannot be bound as parameters.
                return (long)new SQLiteCommand("select count(*) from " + table, conn).ExecuteScalar();
            }
        }

        /// <summary>
        /// A fresh isotope library beside the program: two libraries and one crystal.
        /// </summary>
        public static void MakeLibrary()
        {
            // The folder must exist before the delete, since File.Delete throws on a missing
            // directory but does nothing on a missing file. First and later runs therefore both
            // start from an empty database.
            Directory.CreateDirectory(Path.GetDirectoryName(LibraryPath));
            File.Delete(LibraryPath);
            var lib = LibraryPath;
            Exec(lib, "create table IsoLibName(Name TEXT)");
            Exec(lib, "create table Crystal_Info(Crystal_Name TEXT, Crystal_Number INTEGER, FWHM TEXT, Efficiency_Coefficent TEXT, Wnd_ROI_En TEXT)");
            // List values are stored as semicolon-separated text: FWHM holds two values and
            // Efficiency_Coefficent holds five with a trailing semicolon.
            Exec(lib, "insert into Crystal_Info values (@p0, @p1, @p2, @p3, @p4)", "NaI_3x3", 12, "0.5;1.2", "1;2;3;4;5;", "8");
            foreach (var name in new[] { "ANSI15_NAI", "ANSI15_CLLBC" })
            {
                Exec(lib, "insert into IsoLibName(Name) values (@p0)", name);
                // Each name in IsoLibName also becomes a table of the same name, concatenated into
                // the SQL, so it must be a plain identifier.
                Exec(lib, "create table " + name + "(Name TEXT, MajorEnergy TEXT, MinorEnergy TEXT, Class TEXT, Info TEXT, HelpVideo TEXT)");
            }
            Exec(lib, "insert into ANSI15_NAI values (@p0, @p1, @p2, @p3, @p4, '')", "Cs-137", "661.7;85.1;", "32;5.6;", "IND", "fission product");
            // This row leaves MinorEnergy, Info and HelpVideo empty, while the other library's row
            // fills every column except HelpVideo.
            Exec(lib, "insert into ANSI15_CLLBC values (@p0, @p1, '', @p2, '', '')", "K-40", "1460.8;10.7;", "NORM");
        }

        public static void MakeBackgroundAndCalibration(string file)
        {
            // There is no "if not exists", so calling this twice on one file fails at the second
            // create table.
            Exec(file, "create table background(background_date TEXT, spectrum TEXT, acqTime TEXT, realAcqTime TEXT)");
            Exec(file, "create table calibration(calibration_date TEXT, aValue TEXT, bValue TEXT, cValue TEXT)");
            // Background dates use a space between date and time, and calibration dates use the T
            // form, giving the readers both layouts. Rows are inserted oldest first.
            Exec(file, "insert into background values (@p0, @p1, @p2, @p3)", "2020-01-01 10:00:00", "1;2;3;", "30", "29");
            Exec(file, "insert into background values (@p0, @p1, @p2, @p3)", "2020-02-01 10:00:00", "4;5;6;", "60", "59");
            Exec(file, "insert into calibration values (@p0, @p1, @p2, @p3)", "2020-01-01T10:00:00", "0.001", "2", "5");
            Exec(file, "insert into calibration values (@p0, @p1, @p2, @p3)", "2020-02-01T10:00:00", "0.002", "3", "6");
        }
    }
}
