/*
 * Recomputes the stored amount of depository bill rows in the database: for rows of one DP, DP id,
 * company and segment whose start date falls in the given month, the amount becomes the
 * transaction count times the segment's per-transaction charge, or zero when the segment has no
 * charge row.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Globalization;

/// <summary>
/// Works out what the month's depository bills show: each bill's amount, its transactions at the DP's charge per transaction.
/// </summary>
public class cdslBillViewCalculation
{
    public void cdslBillViewFormatting(string month, string companyId, string dpId, string segmentId, string dp)
    {
        using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            SqlCommand cmd = new SqlCommand("update tbl_trans_DpBill set dpb_amount = dpb_transactions * coalesce((select dpc_perTransaction from tbl_master_DpCharges where dpc_segmentId = @segment), 0)"
                + " where dpb_dp = @dp and dpb_dpId = @dpId and dpb_companyId = @company and dpb_segmentId = @segment and extract(month from dpb_startDate) = @month", con);
            cmd.Parameters.AddWithValue("@segment", segmentId);
            cmd.Parameters.AddWithValue("@dp", dp);
            cmd.Parameters.AddWithValue("@dpId", dpId);
            cmd.Parameters.AddWithValue("@company", companyId);
            // The month is an abbreviated month name read with the invariant culture, so "Mar"
            // gives 3; any other text throws before the connection opens.
            cmd.Parameters.AddWithValue("@month", DateTime.ParseExact(month, "MMM", CultureInfo.InvariantCulture).Month);
            con.Open();
            cmd.ExecuteNonQuery();
        }
    }
}
