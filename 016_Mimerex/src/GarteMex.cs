/*
 * Compares the schema version stored in the database's tDb table with the version string this
 * build expects, and reports any mismatch through errMsg.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;

namespace Mimerex
{
    public class GarteMex
    {
        public const string CurrentGarteMex = "263";
        public const string CurrentMimerexVersion = "MIMEREX 26.3";

        public static bool CheckDbVersion(SqlConnection con, out string errMsg)
        {
            string SDbverze = "";
            using (SqlCommand cmd = new SqlCommand("SELECT * FROM tDb", con))
            using (SqlDataReader rd = cmd.ExecuteReader())
            {
                // Only the first row of tDb is read, and an empty table fails the check.
                if (!rd.Read())
                {
                    errMsg = string.Format("Error: Database version not found, program requires version {0}", CurrentGarteMex);
                    return false;
                }
                // A null or non-int value becomes 0, which can never equal "263".
                int iDbver = (rd["iDbVersion"] as int?).GetValueOrDefault();
                // The value 100 means the version is read from the text Version column instead;
                // any other number is used as is, so 263 gives "263".
                if (iDbver == 100)
                    SDbverze = rd["Version"].ToString();
                else
                    SDbverze = string.Format("{0}", iDbver);
            }
            if (SDbverze != CurrentGarteMex)
            {
                errMsg = string.Format("Error: Database is version {0}, program requires version {1}", SDbverze, CurrentGarteMex);
                return false;
            }
            errMsg = "";
            return true;
        }

    }
}
