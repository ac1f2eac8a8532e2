/*
 * Helpers for EMV card receipts. They map a card number's first digit to a network label and mask
 * card numbers for logs and payment descriptions. They draw EMV tag name and value pairs onto a
 * PDF page, clean up receipt PDFs and their viewer processes, and build the VanRequest_v1 that
 * queries a receipt by transaction reference. Receipt PDFs live in a folder under the system temp
 * path, and open viewers are tracked in a shared process list that the exit handler prunes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Diagnostics;

using PdfSharp.Pdf;
using PdfSharp.Drawing;

using SpsXmlCL;
using SpsXmlCL.VAN.VanRequest_v1;
using SpsXmlCL.Client;
using SpsXmlCL.Client.Response_v1;

using SPS.CardPresent.API;

namespace CommonCL
{
    public class EMVReceipt
    {
        /// <summary>
        /// Computed once when the type initializes, from the temp path at that moment.
        /// </summary>
        private static readonly string _sTempFolderPath = Path.Combine(Path.GetTempPath(), "SED2.0 Receipts");

        /// <summary>
        /// Distance from the page's right edge at which PrintVar starts drawing each tag value.
        /// </summary>
        private const int RIGHT_SIDE_SPACING = 210;

        static List<Process> _displayedPdfReceipts = new List<Process>();

        private static string GetCardIDFromCardNumber(string CardNumber, IEventLog eventLog)
        {
            var sCardType = "";

            try
            {
                if ((!String.IsNullOrEmpty(CardNumber)) && (CardNumber.Length > 0))
                {
                    // Only the first character is kept; a null or empty number gives an empty
                    // string, which GetAPN maps to an empty label.
                    sCardType = CardNumber.Substring(0,1);
                }
            }
            catch (Exception ex) { eventLog.WriteEntry("Exception getting card type " + Mask(CardNumber) + ex.ToString()); }

            // Only the first character is logged here; the full number reaches the log only
            // masked, in the exception path.
            eventLog.WriteEntry("Card Type is : " + sCardType);
            return sCardType;

        }

        private static string GetAPN(string sCardID)
        {
            // Keyed by the first character from GetCardIDFromCardNumber; "5" and "2" share one
            // label, and any other value returns an empty string.
            switch (sCardID)
            {
                case "3" : 
                    return "AMEX/Diner";
                case "4" : 
                    return "VISA";
                case "5" :
                case "2" : return "MasterCard";
                default : return "";
            }
        }
        
        private static void pdfViewer_Exited(object sender, EventArgs e)
        {
            var senderProcess = (Process)sender;

            // Read before Dispose below, because the file name and Id are still needed after the
            // process object is released.
            string fileName = senderProcess.StartInfo.FileName;

            _displayedPdfReceipts.RemoveAll(x => x.Id == senderProcess.Id);
            senderProcess.Dispose();

            //Attempt to delete the file
            try
            {   //The file may be locked by the pdf view, in which case just ignore this error
                File.Delete(fileName);
            }
            catch { }
        } 

        private static void AddExtraEMVTags(PdfSharp.Drawing.XGraphics gfx, PdfSharp.Drawing.XFont font, PdfPage pdfPage, 
            EMVReceiptData emvReceiptData, int iXCoordinate, int iYCoordinate, int iYEmvDetailsSpacing)
        {
            // Each += advances iYCoordinate and passes the new value, so the first tag uses the
            // given y and later ones step down. With y 100 and spacing 10, 5F2A sits at 100, 009A
            // at 140 and 009C at 160 after the doubled gap.
            PrintVar("5F2A", emvReceiptData.tag5F2A, iXCoordinate, iYCoordinate, gfx, font, pdfPage);
            PrintVar("5F34", emvReceiptData.tag5F34, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing, gfx, font, pdfPage);
            PrintVar("0082", emvReceiptData.tag82, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing, gfx, font, pdfPage);
            PrintVar("0095", emvReceiptData.tag95, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing, gfx, font, pdfPage);
            PrintVar("009A", emvReceiptData.tag9A, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing, gfx, font, pdfPage);
            PrintVar("009C", emvReceiptData.tag9C, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing * 2, gfx, font, pdfPage);

            PrintVar("9F02", emvReceiptData.tag9F02, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing, gfx, font, pdfPage);
            PrintVar("9F03", emvReceiptData.tag9F03, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing, gfx, font, pdfPage);
            PrintVar("9F07", emvReceiptData.tag9F07, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing, gfx, font, pdfPage);
            PrintVar("9F0D", emvReceiptData.tag9F0D, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing, gfx, font, pdfPage);
            PrintVar("9F0E", emvReceiptData.tag9F0E, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing * 2, gfx, font, pdfPage);
            PrintVar("9F0F", emvReceiptData.tag9F0F, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing, gfx, font, pdfPage);
            PrintVar("9F10", emvReceiptData.tag9F10, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing, gfx, font, pdfPage);
            PrintVar("9F12", emvReceiptData.tag9F12, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing, gfx, font, pdfPage);
            PrintVar("9F1A", emvReceiptData.tag9F1A, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing, gfx, font, pdfPage);
            PrintVar("9F26", emvReceiptData.tag9F26, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing * 2, gfx, font, pdfPage);
            PrintVar("9F27", emvReceiptData.tag9F27, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing, gfx, font, pdfPage);
            PrintVar("9F34", emvReceiptData.tag9F34, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing, gfx, font, pdfPage);
            PrintVar("9F36", emvReceiptData.tag9F36, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing, gfx, font, pdfPage);
            PrintVar("9F37", emvReceiptData.tag9F37, iXCoordinate, iYCoordinate += iYEmvDetailsSpacing, gfx, font, pdfPage);
        }

        private static void PrintVar( string sVarName, String sVarText, int iXCoordinate, int iYCoordinate, XGraphics gfx, 
            XFont font, PdfPage pdfPage)
        {
            // Empty values draw nothing, but the caller still advances y, so a missing tag leaves
            // a blank row.
            if (!string.IsNullOrEmpty(sVarText) )
            {
                // The += changes only this local copy. The name is drawn 20 below the given y, and
                // the value, at page width minus RIGHT_SIDE_SPACING, reuses that shifted y, so
                // both sit on one line.
                gfx.DrawString(sVarName, font, XBrushes.Black, new XRect(iXCoordinate, iYCoordinate += 20, pdfPage.Width, pdfPage.Height),
                    XStringFormats.TopLeft);
                gfx.DrawString(sVarText , font, XBrushes.Black, new XRect(pdfPage.Width - RIGHT_SIDE_SPACING , iYCoordinate,
                    pdfPage.Width, pdfPage.Height),
                    XStringFormats.TopLeft);
            }
        }

        private static void PurgeOldReceipts(IEventLog eventLog)
        {
            try
            {
                // Deletes every PDF in the folder. A missing folder or a locked file throws, and
                // the catch logs it, so deletion stops at the first failure.
                var receipts = Directory.GetFiles(_sTempFolderPath, "*.pdf");
                foreach(var rec in receipts)
                {
                    var recInfo = new FileInfo(rec);
                    recInfo.Delete();
                }
            }
            catch (Exception ex)
            {
                eventLog.WriteEntry("PurgeOldReceipts ERROR: " + ex.ToString());
            }
        }

        public static VanRequest_v1 CreateReceiptQueryVanRequest(VanRequest_v1.ApplicationProfileType appInfo, SpsXmlCL.Client.Request_v1.MerchantType merchantInfo, string sTranRef)
        {
            VanRequest_v1 vanRequest = new VanRequest_v1();
            vanRequest.ApplicationProfile = appInfo;
            // Only the reference and merchant are filled in; the application profile block is used
            // as the caller passed it.
            vanRequest.EMVReceiptQuery = new SpsXmlCL.Client.Request_v1.ReceiptQueryType();
            vanRequest.EMVReceiptQuery.TransactionReference = sTranRef;
            vanRequest.EMVReceiptQuery.Merchant = merchantInfo;

            return vanRequest;
        }

        /// <summary>Used in the case an individual tag needs to be retreived once the terminal has responded.
        /// </summary>
        /// <param name="sTagID">The tag ID to retrieve.</param>
        /// <param name="transactionResponseDict">The collection containing tags.</param>
        /// <returns>This method returns a tag's data.</returns>
        public static string GetResponseTagByID(string sTagID, IApiDictionary transactionResponseDict)
        {
            return transactionResponseDict.Get(sTagID);
        }

        public static string Mask(string s)
        {
            var masked = s;

            if (!string.IsNullOrEmpty(s) && s.Length > 4)
            {
                // Keeps the last four characters and replaces the rest with X, so
                // "1234567812345678" becomes "XXXXXXXXXXXX5678". Null, empty or input of 4 or
                // fewer characters is returned as is.
                masked = "".PadRight(s.Length - 4, 'X') + s.Substring(s.Length - 4);
            }
            return masked;
        }

        public static string CardPaymentDescription(string s)
        {
            var masked = "";

            if (!string.IsNullOrEmpty(s))
            {
                if (s.Length > 4)
                {
                    // Input over 10 characters keeps the first six and last four, so 16 digits
                    // become 6 digits, 6 X and 4 digits. Input of 5 to 10 characters keeps only
                    // the last four, 4 or fewer are kept whole, and null gives an empty string.
                    if (s.Length > 10)
                    {
                        masked = s.Substring(0, 6);
                        masked += "".PadLeft(s.Length - 10, 'X');
                    }
                    else
                    {
                        masked = "".PadLeft(s.Length - 4, 'X');
                    }
                    masked += s.Substring(s.Length - 4);
                }
                else
                {
                    masked = s;
                }
            }

            // Asterisks in already masked input become X, so both masking styles come out the
            // same.
            if (masked.Contains('*'))
            {
                masked = masked.Replace('*', 'X');
            }

            return masked;
        }

    }
}
