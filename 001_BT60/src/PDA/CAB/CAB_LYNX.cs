/*
 * Drives a Datalogic imager that reads barcodes into the shared CAB.Cab value. InitCAB first
 * applies decoder parameters from a LYNX.xml file in the application directory, then opens a
 * decode handle and an event listener on it and subscribes the scan handlers. ReadProps reads each
 * row's name and value, maps the name to a numeric parameter index through ParamToIndex's table of
 * hex strings, and passes both to Decode.SetParam, logging any row it cannot apply. When a code is
 * decoded, the Scanned handler reads its text from the handle by request ID and stores it in
 * CAB.Cab. StopCAB releases the listener and handle, and relies on InitCAB having set them.
 */
using System;
using System.Windows.Forms;

using System.Collections.Specialized;
using System.Globalization;

using Datalogic.API;
using System.Data;
using System.IO;




namespace LorsaLix
{
    /// <summary>
    /// Keeps no decoded data itself: results go to the static CAB.Cab, and the two fields below
    /// stay null until InitCAB runs.
    /// </summary>
    class CABLYNX:CAB
    {
        /// <summary>
        /// Listener for decode events on hDcd; created in InitCAB and stopped in StopCAB.
        /// </summary>
        DecodeEvent dcdEvent;
        /// <summary>
        /// Imager decode handle opened in InitCAB; used to read decoded text and to soft-trigger,
        /// and disposed in StopCAB.
        /// </summary>
        DecodeHandle hDcd;



        public CABLYNX()
            : base()
        {            
          
        }

        #region implémentation de CAB

        /// <summary>
        /// Parameters are applied before the handle exists because ReadProps goes through the
        /// static Decode.SetParam rather than through hDcd. The method still returns "CAB ON" when
        /// ReadProps failed, since ReadProps only logs its errors.
        /// </summary>
        public override string InitCAB()
        {
           
            //lecture des propriétés du scanner et assignation au décodeur
            ReadProps();



            // Opens the handle on the imager; calling InitCAB again replaces both fields and
            // subscribes a new set of handlers on the new listener.
            hDcd = new DecodeHandle(DecodeDeviceCap.IMAGER);
           
            // Both request flags are combined with bitwise OR into the single request value the
            // listener is created with.
            DecodeRequest dcdReq = DecodeRequest.PRIORITY1| DecodeRequest.DECODE;
            dcdEvent = new DecodeEvent(hDcd, dcdReq);

            //pression sur le déclencheur
            dcdEvent.ScanPress += new DecodeScanPress(dcdEvent_ScanPress);
            //debut de la lecture
            dcdEvent.ScanStart += new DecodeScanStart(dcdEvent_ScanStart);
            //Code decodé
            dcdEvent.Scanned += new DecodeScanned(dcdEvent_Scanned);
            //time out plus de code
            dcdEvent.TimeOut += new DecodeTimeOut(dcdEvent_TimeOut);
            //fin de lecture
            dcdEvent.ScanStop += new DecodeScanStop(dcdEvent_ScanStop);
            //relachement du declencheur
            dcdEvent.ScanRelease += new DecodeScanRelease(dcdEvent_ScanRelease);

            

            // Fixed success text; this method has no failure value, so an exception from the
            // handle or listener constructors propagates to the caller.
            return "CAB ON";

        }


        /// <summary>
        /// lecture du fichier des propriété et asigne des parametres au decodeur
        /// </summary>
        public void ReadProps()
        {
            // A failure outside the per-row parse, such as malformed XML or a row lacking the
            // libelle or valeur column, lands in the outer catch, is logged, and ends processing
            // of the remaining rows.
            try
            {
                


                // A missing file is not treated as an error: nothing is logged and no parameter is
                // set.
                if (File.Exists(CAB.AppDir + "\\LYNX.xml"))
                {

                    
                    DataSet dsConfiguration = new DataSet("Configuration");
                    // The whole XML is loaded into a DataSet, but only its first table is used,
                    // and each of its rows must carry libelle and valeur columns.
                    dsConfiguration.ReadXml(AppDir + "\\LYNX.xml");

                    // Select with no filter expression returns every row of that table.
                    DataRow[] dataRows = dsConfiguration.Tables[0].Select();

                    String paramLib;
                    String paramVal;
                    Boolean paramResult;

                    foreach (DataRow dataRow in dataRows)
                    {
                        paramLib = dataRow["libelle"].ToString();
                        // Only the value is trimmed; the name is looked up exactly as read, so
                        // stray spaces around libelle make the lookup fail and the row is logged
                        // as not assigned.
                        paramVal = dataRow["valeur"].ToString().Trim();
                        // Rows with an empty value are skipped silently, so the file can list a
                        // parameter without changing it.
                        if (paramVal != "" && paramVal != null)
                        {
                            try
                            {
                                // Example: libelle DECODE_TIMEOUT with valeur " 5 " becomes
                                // SetParam(45, 5), since "002D" parses to 45. The value must be
                                // decimal text; something like "FF" makes Int32.Parse throw.
                                paramResult = Decode.SetParam(ParamToIndex(paramLib), Int32.Parse(paramVal));
                            }
                            catch (Exception)
                            {
                                // An unknown name (ParamToIndex throws on its null lookup) or an
                                // unparsable value is handled like a rejected SetParam, so one bad
                                // row does not stop the rows after it.
                                paramResult = false;
                            }
                            // Logged without an exception object; the message carries the row's
                            // label and value so the faulty line can be found in the file.
                            if (!paramResult) ErrorLog("Impossible d'assigner le paramètre : " + paramLib + " avec la valeur : " +  paramVal, null);
                        }
                    }
                        
                }

               


            }
            catch (Exception ex)
            {                
                // Logged under the method name together with the exception.
                ErrorLog("ReadProps", ex);
            }
        }




        /// <summary>
        /// retourne l'index du parametre LYNX en fonction du libelle
        /// </summary>
        /// <param name="ParamLib">libellé d'un paramètre</param>
        /// <returns></returns>
        private int ParamToIndex(string ParamLib)
        {

            // The table is rebuilt on every call, so ReadProps fills it again for each row it
            // applies. A NameValueCollection built with the default constructor compares keys
            // case-insensitively, so lowercase names in the XML also match.
            NameValueCollection paramIndexByName = new NameValueCollection();

            #region données statiques
          

            //Paramètres généraux
            paramIndexByName.Add("LONG_RANGE_INPUT_MODE", "0000");
            // Each value is a four-digit hex string kept as text and converted to an int only for
            // the name being looked up.
            paramIndexByName.Add("LONG_RANGE_ENABLE_SPOT", "0001");
            paramIndexByName.Add("IMAGER_ILLUMINATE_ENABLE", "0008");
            paramIndexByName.Add("TARGET_MODE", "0009");
            paramIndexByName.Add("PICKLIST_ENABLE", "000A");
            paramIndexByName.Add("TARGET_MODE_ENABLE", "000B");
            paramIndexByName.Add("TARGET_ENABLE", "000C");
            paramIndexByName.Add("GOOD_READ_ENABLE", "0010");
            paramIndexByName.Add("GREEN_SPOT_ENABLE", "0011");
            paramIndexByName.Add("GOOD_READ_VIBRATE_ENABLE", "0012");
            paramIndexByName.Add("GOOD_READ_LED_ENABLE", "0013");
            paramIndexByName.Add("REMOVE_NON_PRINTABLE_CHARS", "0018");
            paramIndexByName.Add("CURVED_SURFACE_ENABLE", "0019");
            paramIndexByName.Add("GOOD_READ_COUNT", "0020");
            paramIndexByName.Add("GOOD_READ_TONE", "0021");
            paramIndexByName.Add("GOOD_READ_DURATION", "0022");
            paramIndexByName.Add("LONG_RANGE_SPOT_TIME", "0023");
            paramIndexByName.Add("LONG_RANGE_RELEASE_TIME", "0024");
            paramIndexByName.Add("SEND_CODE_ID", "0025");
            paramIndexByName.Add("LABEL_PREFIX", "0026");
            paramIndexByName.Add("LABEL_SUFFIX", "0027");
            paramIndexByName.Add("LABEL_SEPARATOR", "0028");
            paramIndexByName.Add("TARGET_TIMEOUT", "0029");
            paramIndexByName.Add("TARGET_RELEASE_TIME", "002A");
            paramIndexByName.Add("GS_SUBSTITUTION", "002C");
            paramIndexByName.Add("DECODE_TIMEOUT", "002D");
            paramIndexByName.Add("GOOD_READ_INTERVAL", "002E");
            // Entries from here on use FF as the first two hex digits, for example "FF20" parses
            // to 65280 + 32 = 65312.
            paramIndexByName.Add("LABEL_PROG_ENABLE", "FF00");
            paramIndexByName.Add("BEEPER_VOLUME", "FF20");
            paramIndexByName.Add("DEFAULTS_MINIMUM", "FF39");
            paramIndexByName.Add("DEFAULTS_MAXIMUM", "FF3A");
            paramIndexByName.Add("DEFAULTS_FACTORY", "FF3B");
            paramIndexByName.Add("DEFAULTS_REGISTRY", "FF3C");
            paramIndexByName.Add("EXIT_AND_RESTORE", "FF3D");
            paramIndexByName.Add("EXIT_AND_SAVE", "FF3E");
            paramIndexByName.Add("EXIT_AND_COMMIT", "FF3F");

            // code39
            paramIndexByName.Add("CODE39_ENABLE", "0100");
            paramIndexByName.Add("CODE39_LEVEL", "0101");
            paramIndexByName.Add("CODE39_ENABLE_CHECK", "0102");
            paramIndexByName.Add("CODE39_SEND_CHECK", "0103");
            paramIndexByName.Add("CODE39_FULL_ASCII", "0105");
            // Length and redundancy entries of a symbology sit apart from its flags, for example
            // "0100" for CODE39_ENABLE and "0120" for CODE39_MIN_LENGTH.
            paramIndexByName.Add("CODE39_MIN_LENGTH", "0120");
            paramIndexByName.Add("CODE39_MAX_LENGTH", "0121");
            paramIndexByName.Add("CODE39_REDUNDANCY", "0122");
            paramIndexByName.Add("CODE39_USER_ID", "0123");


            // Triopic
            paramIndexByName.Add("TRIOPTIC_ENABLE", "0108");
            paramIndexByName.Add("TRIOPTIC_LEVEL", "0109");
            paramIndexByName.Add("TRIOPTIC_REDUNDANCY", "0124");
            paramIndexByName.Add("TRIOPTIC_USER_ID", "0125");

            // Pharma39
            paramIndexByName.Add("PHARMA39_ENABLE", "0110");
            paramIndexByName.Add("PHARMA39_SEND_CHECK", "0112");
            paramIndexByName.Add("PHARMA39_SEND_START", "0113");
            paramIndexByName.Add("PHARMA39_USER_ID", "0127");

            // Standard 25
            paramIndexByName.Add("S25_ENABLE", "0200");
            paramIndexByName.Add("S25_LEVEL", "0201");
            paramIndexByName.Add("S25_ENABLE_CHECK", "0202");
            paramIndexByName.Add("S25_SEND_CHECK", "0203");
            paramIndexByName.Add("S25_2_BAR_START", "0204");
            paramIndexByName.Add("S25_MIN_LENGTH", "0220");
            paramIndexByName.Add("S25_MAX_LENGTH", "0221");
            paramIndexByName.Add("S25_REDUNDANCY", "0222");
            paramIndexByName.Add("S25_USER_ID", "0223");

            // Matrix 25
            paramIndexByName.Add("M25_ENABLE", "0208");
            paramIndexByName.Add("M25_LEVEL", "0209");
            paramIndexByName.Add("M25_ENABLE_CHECK", "020A");
            paramIndexByName.Add("M25_SEND_CHECK", "020B");
            paramIndexByName.Add("M25_MIN_LENGTH", "0224");
            paramIndexByName.Add("M25_MAX_LENGTH", "0225");
            paramIndexByName.Add("M25_REDUNDANCY", "0226");
            paramIndexByName.Add("M25_USER_ID", "0227");

            // Interleaved 25
            paramIndexByName.Add("I25_ENABLE", "0210");
            paramIndexByName.Add("I25_LEVEL", "0211");
            paramIndexByName.Add("I25_ENABLE_CHECK", "0212");
            paramIndexByName.Add("I25_SEND_CHECK", "0213");
            paramIndexByName.Add("I25_CASE_CODE", "0214");
            paramIndexByName.Add("I25_MIN_LENGTH", "0228");
            paramIndexByName.Add("I25_MAX_LENGTH", "0229");
            paramIndexByName.Add("I25_REDUNDANCY", "022A");
            paramIndexByName.Add("I25_USER_ID", "022B");

            // Codabar
            paramIndexByName.Add("CODABAR_ENABLE", "0300");
            paramIndexByName.Add("CODABAR_LEVEL", "0301");
            paramIndexByName.Add("CODABAR_ENABLE_CHECK", "0302");
            paramIndexByName.Add("CODABAR_SEND_CHECK", "0303");
            paramIndexByName.Add("CODABAR_CONCATENATE", "0304");
            paramIndexByName.Add("CODABAR_SEND_START", "0305");
            paramIndexByName.Add("CODABAR_CLSI", "0306");
            paramIndexByName.Add("CODABAR_WIDE_GAPS", "0307");
            paramIndexByName.Add("CODABAR_MIN_LENGTH", "0320");
            paramIndexByName.Add("CODABAR_MAX_LENGTH", "0321");
            paramIndexByName.Add("CODABAR_REDUNDANCY", "0322");
            paramIndexByName.Add("CODABAR_USER_ID", "0323");

            // Code 93
            paramIndexByName.Add("CODE93_ENABLE", "0400");
            paramIndexByName.Add("CODE93_LEVEL", "0401");
            paramIndexByName.Add("CODE93_MIN_LENGTH", "0420");
            paramIndexByName.Add("CODE93_MAX_LENGTH", "0421");
            paramIndexByName.Add("CODE93_REDUNDANCY", "0422");
            paramIndexByName.Add("CODE93_USER_ID", "0423");

            // Code 128
            paramIndexByName.Add("CODE128_ENABLE", "0408");
            paramIndexByName.Add("CODE128_LEVEL", "0409");
            paramIndexByName.Add("CODE128_ENABLE_GS1_128", "040C");
            paramIndexByName.Add("CODE128_EXT_ASCII", "040F");
            paramIndexByName.Add("CODE128_MIN_LENGTH", "0424");
            paramIndexByName.Add("CODE128_MAX_LENGTH", "0425");
            paramIndexByName.Add("CODE128_REDUNDANCY", "0426");
            paramIndexByName.Add("CODE128_USER_ID", "0427");

            // UPC-A
            paramIndexByName.Add("UPCA_ENABLE", "0500");
            paramIndexByName.Add("UPCA_LEVEL", "0501");
            paramIndexByName.Add("UPCA_SEND_CHECK", "0502");
            paramIndexByName.Add("UPCA_SEND_SYS", "0503");
            paramIndexByName.Add("UPCA_TO_EAN13", "0504");
            paramIndexByName.Add("UPCA_REDUNDANCY", "0520");
            paramIndexByName.Add("UPCA_USER_ID", "0521");

            // UPC-E0
            paramIndexByName.Add("UPCE0_ENABLE", "0508");
            // After UPCE0_ENABLE the UPC-E names use the UPCE_ prefix, and the XML must use these
            // exact names to be found.
            paramIndexByName.Add("UPCE_LEVEL", "0509");
            paramIndexByName.Add("UPCE_SEND_CHECK", "050A");
            paramIndexByName.Add("UPCE_SEND_SYS", "050B");
            paramIndexByName.Add("UPCE_TO_UPCA", "050C");
            paramIndexByName.Add("UPCE_REDUNDANCY", "0522");
            paramIndexByName.Add("UPCE_USER_ID", "0523");

            // EAN-13
            paramIndexByName.Add("EAN13_ENABLE", "0510");
            paramIndexByName.Add("EAN13_LEVEL", "0511");
            paramIndexByName.Add("EAN13_SEND_CHECK", "0512");
            paramIndexByName.Add("EAN13_SEND_SYS", "0513");
            paramIndexByName.Add("EAN13_TO_ISBN", "0514");
            paramIndexByName.Add("EAN13_TO_ISSN", "0515");
            paramIndexByName.Add("EAN13_4_DIGIT_CHECK", "0516");
            paramIndexByName.Add("EAN13_5_DIGIT_CHECK", "0517");
            paramIndexByName.Add("EAN13_REDUNDANCY", "0524");
            paramIndexByName.Add("EAN13_USER_ID", "0525");

            // EAN-8
            paramIndexByName.Add("EAN8_ENABLE", "0518");
            paramIndexByName.Add("EAN8_LEVEL", "0519");
            paramIndexByName.Add("EAN8_SEND_CHECK", "051A");
            paramIndexByName.Add("EAN8_TO_EAN13", "051B");
            paramIndexByName.Add("EAN8_REDUNDANCY", "0526");
            paramIndexByName.Add("EAN8_USER_ID", "0527");

            // EAN Extension
            paramIndexByName.Add("EAN_EXT_ENABLE_2_DIGIT", "051C");
            paramIndexByName.Add("EAN_EXT_ENABLE_5_DIGIT", "051D");
            paramIndexByName.Add("EAN_EXT_ENABLE_CODE128", "051E");
            paramIndexByName.Add("EAN_EXT_REQUIRE", "051F");
            paramIndexByName.Add("EAN_EXT_REDUNDANCY", "0528");

            // Config extensions EAN 1
            paramIndexByName.Add("EAN_EXT1_ENABLE_2_DIGIT", "0E00");
            paramIndexByName.Add("EAN_EXT1_ENABLE_5_DIGIT", "0E01");
            paramIndexByName.Add("EAN_EXT1_ENABLE_CODE128", "0E02");
            paramIndexByName.Add("EAN_EXT1_REQUIRE", "0E03");

            // Config extensions EAN 2
            paramIndexByName.Add("EAN_EXT2_ENABLE_2_DIGIT", "0E04");
            paramIndexByName.Add("EAN_EXT2_ENABLE_5_DIGIT", "0E05");
            paramIndexByName.Add("EAN_EXT2_ENABLE_CODE128", "0E06");
            paramIndexByName.Add("EAN_EXT2_REQUIRE", "0E07");

            // Config extensions EAN 3
            paramIndexByName.Add("EAN_EXT3_ENABLE_2_DIGIT", "0E08");
            paramIndexByName.Add("EAN_EXT3_ENABLE_5_DIGIT", "0E09");
            paramIndexByName.Add("EAN_EXT3_ENABLE_CODE128", "0E0A");
            paramIndexByName.Add("EAN_EXT3_REQUIRE", "0E0B");

            // Config extensions EAN 4
            paramIndexByName.Add("EAN_EXT4_ENABLE_2_DIGIT", "0E0C");
            paramIndexByName.Add("EAN_EXT4_ENABLE_5_DIGIT", "0E0D");
            paramIndexByName.Add("EAN_EXT4_ENABLE_CODE128", "0E0E");
            paramIndexByName.Add("EAN_EXT4_REQUIRE", "0E0F");


            // Concatenation Prefix 1
            paramIndexByName.Add("EAN_EXT1_PREFIX", "0E20");
            paramIndexByName.Add("EAN_EXT2_PREFIX", "0E21");
            paramIndexByName.Add("EAN_EXT3_PREFIX", "0E22");
            paramIndexByName.Add("EAN_EXT4_PREFIX", "0E23");

            // Concatenation Prefix 2
            paramIndexByName.Add("EAN_EXT1_PREFIX_SYM", "0E24");
            paramIndexByName.Add("EAN_EXT2_PREFIX_SYM", "0E25");
            paramIndexByName.Add("EAN_EXT3_PREFIX_SYM", "0E26");
            paramIndexByName.Add("EAN_EXT4_PREFIX_SYM", "0E27");

            // Concatenation Prefix 3
            paramIndexByName.Add("EAN_EXT1_PREFIX_LEN", "0E28");
            paramIndexByName.Add("EAN_EXT2_PREFIX_LEN", "0E29");
            paramIndexByName.Add("EAN_EXT3_PREFIX_LEN", "0E2A");
            paramIndexByName.Add("EAN_EXT4_PREFIX_LEN", "0E2B");

            // MSI
            paramIndexByName.Add("MSI_ENABLE", "0608");
            paramIndexByName.Add("MSI_LEVEL", "0609");
            paramIndexByName.Add("MSI_REQUIRE_2_CHECK", "060A");
            paramIndexByName.Add("MSI_SEND_CHECK", "060B");
            paramIndexByName.Add("MSI_CHECK_2_MOD_11", "060C");
            paramIndexByName.Add("MSI_MIN_LENGTH", "0624");
            paramIndexByName.Add("MSI_MAX_LENGTH", "0625");
            paramIndexByName.Add("MSI_REDUNDANCY", "0626");
            paramIndexByName.Add("MSI_USER_ID", "0627");



            // GS1-14
            paramIndexByName.Add("GS1_14_ENABLE", "0800");
            paramIndexByName.Add("GS1_14_LEVEL", "0801");
            paramIndexByName.Add("GS1_14_TO_GS1_128", "0804");
            paramIndexByName.Add("GS1_14_REQUIRE_2D", "0805");
            paramIndexByName.Add("GS1_14_REDUNDANCY", "0820");
            paramIndexByName.Add("GS1_14_USER_ID", "0821");

            // GS1-limited
            paramIndexByName.Add("GS1_LIMIT_ENABLE", "0808");
            paramIndexByName.Add("GS1_LIMIT_LEVEL", "0809");
            paramIndexByName.Add("GS1_LIMIT_TO_GS1_128", "080C");
            paramIndexByName.Add("GS1_LIMIT_REQUIRE_2D", "080D");
            paramIndexByName.Add("GS1_LIMIT_REDUNDANCY", "0822");
            paramIndexByName.Add("GS1_LIMIT_USER_ID", "0823");

            // GS1_Exp
            paramIndexByName.Add("GS1_EXP_ENABLE", "0810");
            paramIndexByName.Add("GS1_EXP_LEVEL", "0811");
            paramIndexByName.Add("GS1_EXP_TO_GS1_128", "0814");
            paramIndexByName.Add("GS1_EXP_REQUIRE_2D", "0815");
            paramIndexByName.Add("GS1_EXP_MIN_LENGTH", "0824");
            paramIndexByName.Add("GS1_EXP_MAX_LENGTH", "0825");
            paramIndexByName.Add("GS1_EXP_REDUNDANCY", "0826");
            paramIndexByName.Add("GS1_EXP_USER_ID", "0827");

            // Codes postaux
            paramIndexByName.Add("US_POSTNET_ENABLE", "0910");
            paramIndexByName.Add("US_PLANET_ENABLE", "0911");
            paramIndexByName.Add("US_POSTAL_SEND_CHECK", "0912");
            paramIndexByName.Add("USPS_4STATE_ENABLE", "0913");
            paramIndexByName.Add("UPU_FICS_ENABLE", "0914");
            paramIndexByName.Add("ROYAL_MAIL_ENABLE", "0915");
            paramIndexByName.Add("ROYAL_MAIL_SEND_CHECK", "0916");
            paramIndexByName.Add("AUSTRALIAN_POST_ENABLE", "0917");
            paramIndexByName.Add("KIX_CODE_ENABLE", "0918");
            paramIndexByName.Add("JAPANESE_POST_ENABLE", "0919");
            paramIndexByName.Add("POSTAL_CODE_USER_ID", "0929");


            // PDF417
            paramIndexByName.Add("PDF417_ENABLE", "0A00");
            paramIndexByName.Add("PDF417_MIN_LENGTH", "0A20");
            paramIndexByName.Add("PDF417_MAX_LENGTH", "0A21");
            paramIndexByName.Add("PDF417_USER_ID", "0A23");

            // MicroPDF417
            paramIndexByName.Add("MICROPDF417_ENABLE", "0A08");
            paramIndexByName.Add("MICROPDF417_MIN_LENGTH", "0A24");
            paramIndexByName.Add("MICROPDF417_MAX_LENGTH", "0A25");
            paramIndexByName.Add("MICROPDF417_USER_ID", "0A27");

            // Composite
            paramIndexByName.Add("COMPOSITE_ENABLE", "0A10");
            paramIndexByName.Add("COMPOSITE_TO_GS1_128", "0A14");
            paramIndexByName.Add("COMPOSITE_MIN_LENGTH", "0A28");
            paramIndexByName.Add("COMPOSITE_MAX_LENGTH", "0A29");
            paramIndexByName.Add("COMPOSITE_USER_ID", "0A2B");

            // DataMatrix
            paramIndexByName.Add("DATAMATRIX_ENABLE", "0B00");
            paramIndexByName.Add("DATAMATRIX_MIN_LENGTH", "0B20");
            paramIndexByName.Add("DATAMATRIX_MAX_LENGTH", "0B21");
            paramIndexByName.Add("DATAMATRIX_USER_ID", "0B23");

            // MaxiCode
            paramIndexByName.Add("MAXICODE_ENABLE", "0B08");
            paramIndexByName.Add("MAXICODE_MIN_LENGTH", "0B24");
            paramIndexByName.Add("MAXICODE_MAX_LENGTH", "0B25");
            paramIndexByName.Add("MAXICODE_USER_ID", "0B27");

            // QRCode
            paramIndexByName.Add("QRCODE_ENABLE", "0B10");
            paramIndexByName.Add("MICROQRCODE_ENABLE", "0B14");
            paramIndexByName.Add("QRCODE_MIN_LENGTH", "0B28");
            paramIndexByName.Add("QRCODE_MAX_LENGTH", "0B29");
            paramIndexByName.Add("QRCODE_USER_ID", "0B2B");

            // AZTEC
            paramIndexByName.Add("AZTEC_ENABLE", "0B18");
            paramIndexByName.Add("AZTEC_MIN_LENGTH", "0B2C");
            paramIndexByName.Add("AZTEC_MAX_LENGTH", "0B2D");
            paramIndexByName.Add("AZTEC_USER_ID", "0B2F");


            #endregion

            // Example: TARGET_MODE looks up "0009", which AllowHexSpecifier parses to 9, and
            // EAN_EXT1_PREFIX looks up "0E20", giving 14 × 256 + 32 = 3616. An unknown name makes
            // the indexer return null, so Int32.Parse throws ArgumentNullException, which
            // ReadProps catches for that row. A name added twice would return both strings joined
            // by a comma, which also fails to parse.
            return Int32.Parse(paramIndexByName[ParamLib], NumberStyles.AllowHexSpecifier);

        }

        

      

        #region evenements scanner


        /// <summary>
        /// Soft-triggers a read on hDcd with a software pulse, passing 5000 as given; it needs the
        /// handle created by InitCAB.
        /// </summary>
        void btnScan_Click(object sender, EventArgs e)
        {
            hDcd.SoftTrigger(DecodeInputType.SOFTWARE_PULSE, 5000);
        }

        /// <summary>
        /// The press, start, stop, release and timeout handlers are subscribed in InitCAB but do
        /// nothing; only dcdEvent_Scanned acts on an event.
        /// </summary>
        void dcdEvent_ScanPress(object sender, DecodeEventArgs e)
        {

        }

        void dcdEvent_ScanStart(object sender, DecodeEventArgs e)
        {

        }

        void dcdEvent_ScanStop(object sender, DecodeEventArgs e)
        {

        }

        void dcdEvent_ScanRelease(object sender, DecodeEventArgs e)
        {

        }

        void dcdEvent_TimeOut(object sender, DecodeEventArgs e)
        {

        }

        void dcdEvent_Scanned(object sender, DecodeEventArgs e)
        {
            // ReadString fills the symbology id through ref, but only the decoded text is used
            // afterwards.
            CodeId id = CodeId.NONE;
            string dataStr = string.Empty;

            try
            {
                // The event's RequestID selects which decoded result is read from the handle.
                dataStr = hDcd.ReadString(e.RequestID, ref id);
            }
            catch (Exception)
            {
                // A failed read is dropped without logging, and CAB.Cab keeps its previous value.
                return;
            }
            // Assigning CAB.Cab is the only way scanned text leaves this class.
            CAB.Cab = dataStr;
        }

        #endregion

        #endregion

        /// <summary>
        /// No action here; reading depends only on the listener set up in InitCAB.
        /// </summary>
        public override void ScanOn()
        {
        }

        public override void ScanOff()
        {
        }

        /// <summary>
        /// The key input state is turned into text and parsed back, so this succeeds only when that
        /// text is a decimal integer, otherwise Int32.Parse throws to the caller.
        /// </summary>
        public override int GetKeybState()
        {
            return Int32.Parse(Device.KeybdGetKeyInputState().ToString());
        }

        /// <summary>
        /// keyState is ignored and the keyboard state is left unchanged.
        /// </summary>
        public override void SetKeybState(int keyState)
        {
            
        }




        /// <summary>
        /// Requires InitCAB to have run, since dcdEvent is used without a null check while hDcd is
        /// checked. The listener is stopped before the handle it was created on is disposed.
        /// </summary>
        public override void StopCAB()
        {
            if (dcdEvent.IsListening)
            {
                dcdEvent.StopScanListener();
            }

            if (hDcd != null)
            {
                hDcd.Dispose();
            }
        }




        public override string QuiSuisJe()
        {
            // Identifier reported for this scanner implementation.
            return "LYNX";
        }
    }
}
