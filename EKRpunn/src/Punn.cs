/*
 * Computes four EKR scores (Fytoplankton, Waterflora, Macrofauna, Vissen) for one water body from
 * one ';'-separated text line. The caller first fills d_pos_in_string with column indexes and then
 * calls ExtractDataFromString. That method reads the id, name, type and twelve numeric fields, and
 * maps the type to a cluster code. It then clamps and scales the numbers, runs the formula set for
 * that cluster and appends the four scores to d_datastring. Every step reads and writes the same
 * instance fields, so the order parse, DetermineWatertypecluster, LimitData, ScaleData, ComputeEKR
 * matters. Throughout, a score of -1 means not computed and is written out as an empty field.
 */
using System;
using System.Linq;
using System.Globalization;  //used to force decimal separator to be "."

namespace EKRpunn
{
    /// <summary>
    /// Holds one record at a time. ExtractDataFromString overwrites every field except
    /// d_pos_in_string, so one object can be reused for many input lines once the positions are
    /// set.
    /// </summary>
    class punn
    {

        //prefix "d" in the field names refers to data

        string d_id; //waterbodyid 
        /// <summary>
        /// Like d_id, this is copied as text from the input without change, and neither field takes
        /// part in the calculation.
        /// </summary>
        string d_waterbody; //waterbodyname
        
        /// <summary>
        /// After DetermineWatertypecluster runs, this holds the normalised type (upper case,
        /// without the 0 after R or M, without A or B), not the raw column text.
        /// </summary>
        string d_watertype; //type code
        /// <summary>
        /// A descriptive name set together with the code below; only the code steers the
        /// calculation.
        /// </summary>
        string d_watertype_cluster_name; //cluster name
        /// <summary>
        /// ComputeEKR switches on this code. It is ONBE when the type matches none of the listed
        /// cases.
        /// </summary>
        string d_watertype_cluster_code; //cluster code

        /// <summary>
        /// Holds -1 when absent. After LimitData and ScaleData it lies in 0.5..1.5, and it is read
        /// by the DIEP, ONDI, KANA, SLOT, ZWAK and BRAK formulas.
        /// </summary>
        double d_Oeve; //Oeversoorten-index;
        /// <summary>
        /// Ends in 0.5..1.5 after clamping to 1..3 and halving, and is read by the same six
        /// clusters as d_Oeve.
        /// </summary>
        double d_Peil; //Peilafwijking;
        /// <summary>
        /// Clamped to 1..3 and then divided by 1.5, so it ends in about 0.667..2. Only the KANA,
        /// SLOT, ZWAK and BRAK formulas read it.
        /// </summary>
        double d_Onde; //Onderwaterplanten-index;
        /// <summary>
        /// Ends in 0.5..1.5, and only the ZWAK and BRAK formulas read it.
        /// </summary>
        double d_Conn; //Connectiviteitindex (KRW);
        /// <summary>
        /// Clamped to 1..5 and then divided by 3, so it ends in about 0.333..1.667. Only the LANG
        /// and SNEL formulas read it.
        /// </summary>
        double d_Mean; //Gemiddelde waterdiepte
        /// <summary>
        /// Ends in 0.5..1.5, and only the LANG and SNEL formulas read it.
        /// </summary>
        double d_Stuw; //Stuwbeheer;
        /// <summary>
        /// Ends in 0.5..1.5, and only the LANG and SNEL formulas read it.
        /// </summary>
        double d_Scha; //Scheepvaartintensiteit;
        /// <summary>
        /// Clamped to 1..2 and then divided by 1.5, so it ends in about 0.667..1.333. Only the KANA
        /// formulas read it.
        /// </summary>
        double d_Sche; //Schelpdierenindex;
        /// <summary>
        /// Clamped to 0.5..20 and then halved, so it ends in 0.25..10. Only the LANG and SNEL
        /// formulas read it.
        /// </summary>
        double d_BZV; //Biochemisch Zuurstofverbruik;
        /// <summary>
        /// Clamped to 100..15000 and then divided by 1000, so it ends in 0.1..15. Only the ZWAK and
        /// BRAK formulas read it.
        /// </summary>
        double d_Chl;  //Chlorofyl-a;
        /// <summary>
        /// Clamped to 0.01..10 and then divided by 0.1, so it ends in 0.1..100. Every cluster's
        /// formulas read it.
        /// </summary>
        double d_TotP; //Totaal-Fosfor;
        /// <summary>
        /// Clamped to 0.67..100 and then divided by 3, so it ends in about 0.223..33.3. Every
        /// cluster's formulas read it.
        /// </summary>
        double d_TotN; //Totaal-Stikstof;

        /// <summary>
        /// Each of the four scores is -1 when not computed and otherwise ends in 0..1 after
        /// ComputeEKR. LANG, SNEL and SLOT set fytoplankton to -1 themselves.
        /// </summary>
        double d_EKR_Fytoplankton;
        double d_EKR_Waterflora;
        double d_EKR_Macrofauna;
        double d_EKR_Vissen;

        /// <summary>
        /// Starts as the raw input line. After ExtractDataFromString it holds that line followed by
        /// four more ';'-separated score fields, and it is public so code outside the class can
        /// read it.
        /// </summary>
        public string d_datastring;
        /// <summary>
        /// Each value is a zero-based index into the split input. All entries are 0 after
        /// construction, so until the caller sets them every field reads the first column.
        /// </summary>
        public int[] d_pos_in_string; //array of positions in the string for reading data; this index is the target position, the values the source position

        //===============
        //default constructor
        public punn()
        {
            // These placeholders give a fresh object readable text fields before any input has
            // been parsed.
            d_id = "unknown";
            d_waterbody = "unknown";

            d_watertype = "XX";
            // XX matches no case in the switch, so a fresh object gets cluster ONBE, for which
            // ComputeEKR runs no formula.
            DetermineWatertypecluster();

            //some initialization
            d_Oeve = -1; //Oeversoorten-index;
            d_Peil = -1; //Peilafwijking;
            d_Onde = -1; //Onderwaterplanten-index;
            d_Conn = -1; //Connectiviteitindex (KRW);
            d_Mean = -1; //Gemiddelde waterdiepte
            d_Stuw = -1; //Stuwbeheer;
            d_Scha = -1; //Scheepvaartintensiteit;
            d_Sche = -1; //Schelpdierenindex;
            d_BZV = -1; //Biochemisch Zuurstofverbruik;
            d_Chl = -1;  //Chlorofyl-a;
            d_TotP = -1; //Totaal-Fosfor;
            d_TotN = -1; //Totaal-Stikstof;

            // -1 is the not-computed marker. The output step and the clamps in ComputeEKR test for
            // exactly this value.
            d_EKR_Fytoplankton = -1;
            d_EKR_Waterflora = -1;
            d_EKR_Macrofauna = -1;
            d_EKR_Vissen = -1;

            // ExtractDataFromString replaces this with the input line as its first action.
            d_datastring = "unknown";
            // The size 15 matches the indexes 0..14 that ExtractDataFromString reads; a shorter
            // array would make that method throw IndexOutOfRangeException.
            d_pos_in_string = new int[15]; //num of keywords
        }

        //=============
        public void ExtractDataFromString(string inputstring)
        {
            //=======================
            //';' separates the arguments, '.' is the decimal separator

            d_datastring = inputstring;

            // Split keeps the empty strings between adjacent separators, so "a;;b" gives three
            // fields with an empty middle one. That empty string is what the Length checks below
            // treat as a missing value.
            char separatingChar = ';';
            string str = inputstring;
            // If any index in d_pos_in_string is at or beyond the number of fields, the array
            // access throws IndexOutOfRangeException before any score is computed. By then
            // d_datastring already holds the raw line.
            string[] splittedString =
            str.Split(separatingChar);

            //=======================
            //target positions: waterbodyid, waterbodyname, watertype, Oeve, Peil, Onde, Conn, Mean, Stuw, Scha, Sche, BZV, Chl, TotP, TotN
            //================

            d_id = splittedString[d_pos_in_string[0]];
            d_waterbody = splittedString[d_pos_in_string[1]];

            // The raw type text is stored here and replaced in place by its normalised form in the
            // next call.
            d_watertype = splittedString[d_pos_in_string[2]];
            // This must run before ComputeEKR, which chooses the formula set only from
            // d_watertype_cluster_code.
            DetermineWatertypecluster(); //also watertypecluster from type is determined

            //these ekr values are always computed, if not computable, -1 is set
            d_EKR_Fytoplankton = -1;
            // The reset matters when one object is reused for many lines. For cluster ONBE,
            // ComputeEKR assigns nothing, so without it the previous line's scores would be
            // written again.
            d_EKR_Waterflora = -1;
            d_EKR_Macrofauna = -1;
            d_EKR_Vissen = -1;

            //read the values that are present; an empty field reads as on a fresh object
            d_Oeve = d_Peil = d_Onde = d_Conn = d_Mean = d_Stuw = d_Scha = d_Sche = d_BZV = d_Chl = d_TotP = d_TotN = -1;
            if (splittedString[d_pos_in_string[3]].Length > 0) { d_Oeve = Convert.ToDouble(splittedString[d_pos_in_string[3]], CultureInfo.InvariantCulture); }
            if (splittedString[d_pos_in_string[4]].Length > 0) { d_Peil = Convert.ToDouble(splittedString[d_pos_in_string[4]], CultureInfo.InvariantCulture); }
            if (splittedString[d_pos_in_string[5]].Length > 0) { d_Onde = Convert.ToDouble(splittedString[d_pos_in_string[5]], CultureInfo.InvariantCulture); }
            if (splittedString[d_pos_in_string[6]].Length > 0) { d_Conn = Convert.ToDouble(splittedString[d_pos_in_string[6]], CultureInfo.InvariantCulture); }
            if (splittedString[d_pos_in_string[7]].Length > 0) { d_Mean = Convert.ToDouble(splittedString[d_pos_in_string[7]], CultureInfo.InvariantCulture); }
            if (splittedString[d_pos_in_string[8]].Length > 0) { d_Stuw = Convert.ToDouble(splittedString[d_pos_in_string[8]], CultureInfo.InvariantCulture); }
            if (splittedString[d_pos_in_string[9]].Length > 0) { d_Scha = Convert.ToDouble(splittedString[d_pos_in_string[9]], CultureInfo.InvariantCulture); }
            if (splittedString[d_pos_in_string[10]].Length > 0) { d_Sche = Convert.ToDouble(splittedString[d_pos_in_string[10]], CultureInfo.InvariantCulture); }
            if (splittedString[d_pos_in_string[11]].Length > 0) { d_BZV = Convert.ToDouble(splittedString[d_pos_in_string[11]], CultureInfo.InvariantCulture); }
            if (splittedString[d_pos_in_string[12]].Length > 0) { d_Chl = Convert.ToDouble(splittedString[d_pos_in_string[12]], CultureInfo.InvariantCulture); }
            if (splittedString[d_pos_in_string[13]].Length > 0) { d_TotP = Convert.ToDouble(splittedString[d_pos_in_string[13]], CultureInfo.InvariantCulture); }
            // Index 14 is the last of the 15 positions. Any further columns in the input are not
            // parsed but stay in d_datastring.
            if (splittedString[d_pos_in_string[14]].Length > 0) { d_TotN = Convert.ToDouble(splittedString[d_pos_in_string[14]], CultureInfo.InvariantCulture); }

            //limit each value to its valid range
            LimitData();

            //scale
            ScaleData();

            //==========================

            ComputeEKR(); //actual computation of EKRs

            //write input in data string
            d_datastring = d_datastring + ';';
            // Each score adds a ';' and then either its value or nothing when it is -1, so the
            // line always gains exactly four fields. For example, a LANG record with waterflora
            // 0.5, macrofauna 0.3 and vissen 0 adds ";;0.500000;0.300000;0.000000", because LANG
            // leaves fytoplankton at -1.
            if ((d_EKR_Fytoplankton != -1)) {
                // The fixed format prints six decimals with '.' in any culture: 1 becomes 1.000000
                // and 0.1234567 is rounded to 0.123457.
                d_datastring = d_datastring + d_EKR_Fytoplankton.ToString("0.000000", CultureInfo.InvariantCulture); }
            d_datastring = d_datastring + ';'; if ((d_EKR_Waterflora != -1)) {
                d_datastring = d_datastring + d_EKR_Waterflora.ToString("0.000000", CultureInfo.InvariantCulture); }
            d_datastring = d_datastring + ';'; if ((d_EKR_Macrofauna != -1)) {
                d_datastring = d_datastring + d_EKR_Macrofauna.ToString("0.000000", CultureInfo.InvariantCulture); }
            // Vissen is the last field appended, and no ';' follows it.
            d_datastring = d_datastring + ';'; if ((d_EKR_Vissen != -1)) {
                d_datastring = d_datastring + d_EKR_Vissen.ToString("0.000000", CultureInfo.InvariantCulture); }
            
        }

        //==========
        //limitdata
        private void LimitData() 
        {
            //limit regular data
            if (d_Oeve < 1) { d_Oeve = 1; }
            // Each value is clamped into a closed range. A missing value (-1) lies below every
            // lower bound here, so it always lands on that bound. Every result is also strictly
            // positive, which keeps the Math.Pow calls in the formulas real-valued for negative
            // and fractional exponents.
            if (d_Oeve > 3) { d_Oeve = 3; }
            if (d_Peil < 1) { d_Peil = 1; }
            if (d_Peil > 3) { d_Peil = 3; }
            if (d_Onde < 1) { d_Onde = 1; }
            if (d_Onde > 3) { d_Onde = 3; }
            if (d_Conn < 1) { d_Conn = 1; }
            if (d_Conn > 3) { d_Conn = 3; }
            if (d_Mean < 1) { d_Mean = 1; }
            // In this group Mean goes up to 5 and Sche only to 2; the other fields stop at 3.
            if (d_Mean > 5) { d_Mean = 5; }
            if (d_Stuw < 1) { d_Stuw = 1; }
            if (d_Stuw > 3) { d_Stuw = 3; }
            if (d_Scha < 1) { d_Scha = 1; }
            if (d_Scha > 3) { d_Scha = 3; }
            if (d_Sche < 1) { d_Sche = 1; }
            if (d_Sche > 2) { d_Sche = 2; }
            // The remaining four fields have their own ranges. For example, a BZV of 0.2 becomes
            // 0.5 and a BZV of 35 becomes 20.
            if (d_BZV < 0.5) { d_BZV = 0.5; }
            if (d_BZV > 20) { d_BZV = 20; }
            // A Chl of 50 becomes 100 and a Chl of 20000 becomes 15000, so after scaling Chl never
            // falls below 0.1.
            if (d_Chl < 100) { d_Chl = 100; }
            if (d_Chl > 15000) { d_Chl = 15000; }
            if (d_TotP < 0.01) { d_TotP = 0.01; }
            if (d_TotP > 10) { d_TotP = 10; }
            // The lower bound 0.67 becomes about 0.223 after ScaleData divides by 3.
            if (d_TotN < 0.67) { d_TotN = 0.67; }
            if (d_TotN > 100) { d_TotN = 100; }
        }

        //=========
        //scale data
        private void ScaleData() 
        {
            // This runs after LimitData, so each division acts on a clamped value: an Oeve of 3
            // gives 1.5, and a missing Oeve gives 1 / 2 = 0.5. The formula coefficients work on
            // these scaled values, so changing a divisor changes every score that reads that
            // field.
            d_Oeve = d_Oeve / 2;
            d_Peil = d_Peil / 2;
            d_Onde = d_Onde / 1.5;
            d_Conn = d_Conn / 2;
            d_Mean = d_Mean / 3;
            d_Stuw = d_Stuw / 2;
            d_Scha = d_Scha / 2;
            d_Sche = d_Sche / 1.5;
            d_BZV = d_BZV / 2;
            // Chl in 100..15000 becomes 0.1..15.
            d_Chl = d_Chl / 1000;
            // Dividing by 0.1 multiplies by 10, so TotP in 0.01..10 becomes 0.1..100.
            d_TotP = d_TotP / 0.1;
            d_TotN = d_TotN / 3;
        }

        //============
        //determine watertype cluster
        private void DetermineWatertypecluster()
        {
            //ensure upcase
            d_watertype = d_watertype.ToUpper();

            //change type M0 to M and R0 to R for simple comparison (no actual change in watertype as far as I know)
            d_watertype = d_watertype.Replace("R0","R");
            // R0 and M0 are replaced anywhere in the string, so M06 becomes M6 (KANA) and R05
            // becomes R5 (LANG). R10 and M10 contain neither R0 nor M0 and stay as they are.
            d_watertype = d_watertype.Replace("M0","M");

            //KRW allows for re-define certain water types as M1A or R12B. These are removed for the clustering
            d_watertype = d_watertype.Replace("A","");
            // Every A and B in the string is removed, not only a trailing one. Because ToUpper ran
            // first, m1a becomes M1A and then M1 (SLOT), and R12B becomes R12 (LANG).
            d_watertype = d_watertype.Replace("B","");

            //switch determine cluster
            switch (d_watertype)
            {
                // Matching is exact on the normalised text, so codes such as R1 or M5 fall through
                // to the default.
                case "R4":
                case "R5":
                case "R6":
                case "R12":
                    d_watertype_cluster_name = "langzaam stromende beken";
                    d_watertype_cluster_code = "LANG";
                    break;
                case "R13":
                case "R14":
                case "R15":
                case "R17":
                case "R18":
                    d_watertype_cluster_name = "snel stromende beken";
                    d_watertype_cluster_code = "SNEL";
                    break;
                case "M1":
                case "M2":
                case "M8":
                    d_watertype_cluster_name = "sloten";
                    d_watertype_cluster_code = "SLOT";
                    break;
                case "M20":
                    d_watertype_cluster_name = "diepe meren";
                    d_watertype_cluster_code = "DIEP";
                    break;
                case "M14":
                case "M23":
                case "M27":
                    d_watertype_cluster_name = "ondiepe meren";
                    d_watertype_cluster_code = "ONDI";
                    break;
                case "M3":
                case "M4":
                case "M6":
                case "M7":
                case "M10":
                    d_watertype_cluster_name = "kanalen";
                    d_watertype_cluster_code = "KANA";
                    break;
                case "M30":
                    d_watertype_cluster_name = "zwak brakke wateren";
                    d_watertype_cluster_code = "ZWAK";
                    break;
                case "M31":
                    d_watertype_cluster_name = "brakke tot zoute wateren";
                    d_watertype_cluster_code = "BRAK";
                    break;
                // Any other text, including the constructor's XX and an empty type, gives ONBE,
                // which has no case in ComputeEKR.
                default:
                    d_watertype_cluster_name = "onbekend";
                    d_watertype_cluster_code = "ONBE";
                    break;
            }//end switch
        }//end DetermineWatertype

        //=============================
        //     Computation of EKRs
        //==============================
        private void ComputeEKR() 
        {
            //0) select the correct equation on basis of the property watertypecluster
            switch (d_watertype_cluster_code) 
            {
                // Every cluster code set by DetermineWatertypecluster has a case except ONBE. For
                // ONBE no formula runs, and all four scores keep the -1 set in
                // ExtractDataFromString.
                case "LANG":
                    ApplyPunnLang();
                    break;
                case "SNEL":
                    ApplyPunnSnel();
                    break;
                case "DIEP":
                    ApplyPunnDiep();
                    break;
                case "ONDI":
                    ApplyPunnOndi();
                    break;
                case "KANA":
                    ApplyPunnKana();
                    break;
                case "SLOT":
                    ApplyPunnSlot();
                    break;
                case "ZWAK":
                    ApplyPunnZwak();
                    break;
                case "BRAK":
                    ApplyPunnBrak();
                    break;
            }

            //Limit EKR scores: can't exceed 1, must be 0 or larger (but not too low, e.g. -2)
            if (!(d_EKR_Fytoplankton == -1) & d_EKR_Fytoplankton < 0) { d_EKR_Fytoplankton = 0; }
            if (!(d_EKR_Waterflora == -1) & d_EKR_Waterflora < 0) { d_EKR_Waterflora = 0; }
            if (!(d_EKR_Macrofauna == -1) & d_EKR_Macrofauna < 0) { d_EKR_Macrofauna = 0; }
            if (!(d_EKR_Vissen == -1) & d_EKR_Vissen < 0) { d_EKR_Vissen = 0; }

            // Values above 1 are cut to 1, so 1.27 becomes 1, and -1 is untouched. After both
            // steps every score is either -1 or in 0..1.
            if (d_EKR_Fytoplankton > 1) { d_EKR_Fytoplankton = 1; }
            if (d_EKR_Waterflora > 1) { d_EKR_Waterflora = 1; }
            if (d_EKR_Macrofauna > 1) { d_EKR_Macrofauna = 1; }
            if (d_EKR_Vissen > 1) { d_EKR_Vissen = 1; }
        }
        
        //them actual equations per cluster
            //punn: LANG
        private void ApplyPunnLang() {
         // LANG sets no fytoplankton score. Waterflora, macrofauna and vissen each add a constant
         // to a sum of terms, where each term is a coefficient times a product of powers of the
         // scaled Mean, Stuw, Scha, BZV, TotP and TotN, and no other field.
         d_EKR_Fytoplankton = -1;

         // A negative exponent divides, so a small input enlarges that factor. The clamps bound
         // how far it can go; for example, scaled Mean is never below 1/3.
         d_EKR_Waterflora = 1.16080410623 - 0.82845714654 * Math.Pow(d_Mean,0.0358815713517)*Math.Pow(d_Stuw,0.190378890743)*Math.Pow(d_Scha,0.431173679521)*Math.Pow(d_BZV,0.371479844355)*Math.Pow(d_TotP,-0.0953475904883)*Math.Pow(d_TotN,-0.153395977483) - 0.217143231115 * Math.Pow(d_Mean,-0.156794165929)*Math.Pow(d_Stuw,-0.624085532653)*Math.Pow(d_Scha,0.629610760929)*Math.Pow(d_BZV,-0.507555162404)*Math.Pow(d_TotP,0.226592677061)*Math.Pow(d_TotN,0.760496827618) +
         0.965658833392 * Math.Pow(d_Mean,0.250998080249)*Math.Pow(d_Stuw,0.398872542045)*Math.Pow(d_Scha,0.953960038264)*Math.Pow(d_BZV,0.105413272745)*Math.Pow(d_TotP,-0.354976445974)*Math.Pow(d_TotN,-0.477863396884) + 0.683510093989 * Math.Pow(d_Mean,-0.134200256855)*Math.Pow(d_Stuw,-0.409588888326)*Math.Pow(d_Scha,1.41131399223)*Math.Pow(d_BZV,-0.596701226607)*Math.Pow(d_TotN,0.426486291519) - 1.28063575309 * Math.Pow(d_Mean,0.0639435240575)*Math.Pow(d_Scha,0.984909448793)*Math.Pow(d_BZV,-0.392824212423)*Math.Pow(d_TotP,-0.197829458579)*Math.Pow(d_TotN,-0.135539714836);

         // The Mean exponents near 5 and 4.3 make these terms grow fast: at the scaled Mean
         // maximum of 5/3, (5/3)^4.99 is about 12.8. The clamp in ComputeEKR then keeps the final
         // score within 0..1.
         d_EKR_Macrofauna = 0.30227239944 - 0.0791560608543 * Math.Pow(d_Mean,1.28632877829)*Math.Pow(d_Stuw,-0.916490406148)*Math.Pow(d_Scha,-0.440412899393)*Math.Pow(d_BZV,0.0939361420364)*Math.Pow(d_TotP,0.103866012649)*Math.Pow(d_TotN,0.702879781575) + 0.585027395935 * Math.Pow(d_Mean,4.98826699094)*Math.Pow(d_Stuw,1.66436631872)*Math.Pow(d_Scha,-0.507526521335)*Math.Pow(d_BZV,-0.471287492307)*Math.Pow(d_TotP,-0.0200787667827)*Math.Pow(d_TotN,0.985039288331) + 0.032197414418 * Math.Pow(d_Mean,0.901770349509)*Math.Pow(d_Stuw,-2.56544987099)*Math.Pow(d_TotP,-0.17672735646)*Math.Pow(d_TotN,0.420063401254) -
         0.923452613414 * Math.Pow(d_Mean,4.31861826805)*Math.Pow(d_Stuw,2.1978569401)*Math.Pow(d_Scha,-0.227127854227)*Math.Pow(d_BZV,-0.461336525731)*Math.Pow(d_TotP,-0.0348455120915)*Math.Pow(d_TotN,0.933060405339) + 0.550988131017 * Math.Pow(d_Mean,2.80415645733)*Math.Pow(d_Stuw,2.45131219678)*Math.Pow(d_Scha,0.370087762971)*Math.Pow(d_BZV,-0.39928328779)*Math.Pow(d_TotP,-0.0621230931099)*Math.Pow(d_TotN,0.749460266923);

         // The constant is -2.34, so the terms must sum to more than 2.34 for a positive raw
         // value; otherwise ComputeEKR sets the score to 0.
         d_EKR_Vissen = -2.34268564518 + 0.00542324499246 * Math.Pow(d_Mean,0.390327631842)*Math.Pow(d_Stuw,9.85515280739)*Math.Pow(d_Scha,1.10271327277)*Math.Pow(d_BZV,-0.0628064116956)*Math.Pow(d_TotP,-0.114795065097)*Math.Pow(d_TotN,-0.16563119082) - 0.247903388828 * Math.Pow(d_Mean,3.15476142722)*Math.Pow(d_Stuw,-2.05126181719)*Math.Pow(d_Scha,-0.57287691561)*Math.Pow(d_BZV,-0.577609155221)*Math.Pow(d_TotP,3.13475777206)*Math.Pow(d_TotN,-5.35332438777) + 2.68451760928 * Math.Pow(d_Stuw,-0.0121441020892)*Math.Pow(d_Scha,-0.0565717592695)*Math.Pow(d_BZV,-0.0566793909852)*Math.Pow(d_TotP,-0.00825448415316)*Math.Pow(d_TotN,0.0542238108981) -
         0.1316351862 * Math.Pow(d_Mean,-0.0938823615415)*Math.Pow(d_Stuw,-0.100674438395)*Math.Pow(d_Scha,-0.771366297923)*Math.Pow(d_BZV,-0.67922176878)*Math.Pow(d_TotP,0.161154160072)*Math.Pow(d_TotN,0.520382729795) + 0.249071549896 * Math.Pow(d_Mean,3.15887511977)*Math.Pow(d_Stuw,-2.04550642928)*Math.Pow(d_Scha,-0.583031521136)*Math.Pow(d_BZV,-0.57888923482)*Math.Pow(d_TotP,3.1350759563)*Math.Pow(d_TotN,-5.34780578868);
 }

            //punn: SNEL
        private void ApplyPunnSnel() {
         // SNEL reads the same six scaled fields as LANG with its own constants, and likewise
         // leaves fytoplankton at -1.
         d_EKR_Fytoplankton = -1;

         // One term raises Stuw to about 3.06, so at the Stuw upper bound of 1.5 that factor is
         // about 3.5.
         d_EKR_Waterflora = 1.04038311515 - 0.265105543773 * Math.Pow(d_Mean,2.8452374523)*Math.Pow(d_Stuw,-0.913351534401)*Math.Pow(d_Scha,-0.4500256938)*Math.Pow(d_BZV,0.826270963769)*Math.Pow(d_TotP,-0.489866181456)*Math.Pow(d_TotN,-0.168095219953) - 0.126652139309 * Math.Pow(d_Mean,1.23351911493)*Math.Pow(d_Stuw,3.06131070789)*Math.Pow(d_Scha,0.102368288031)*Math.Pow(d_BZV,-0.387465533482)*Math.Pow(d_TotP,0.229868618411)*Math.Pow(d_TotN,0.488305381956) -
         0.78159631158 * Math.Pow(d_Mean,-0.12048595569)*Math.Pow(d_Stuw,0.554111011276)*Math.Pow(d_Scha,-0.155663370685)*Math.Pow(d_BZV,-0.176786814326)*Math.Pow(d_TotP,0.132728619391)*Math.Pow(d_TotN,0.218207211673) + 0.394611098835 * Math.Pow(d_Mean,0.435492009671)*Math.Pow(d_Stuw,1.85520390265)*Math.Pow(d_Scha,-0.154627992231)*Math.Pow(d_BZV,-0.408845617304)*Math.Pow(d_TotP,0.209492927749)*Math.Pow(d_TotN,0.462728246235) + 0.295314898352 * Math.Pow(d_Mean,2.44067787988)*Math.Pow(d_Scha,-0.0220775006545)*Math.Pow(d_BZV,0.379000262301)*Math.Pow(d_TotP,-0.354555720415)*Math.Pow(d_TotN,-0.102766863362);

         // Some terms leave out fields; for example, the third term has neither Mean nor Scha, so
         // it does not change with them.
         d_EKR_Macrofauna = 1.20105360315 - 0.706950842872 * Math.Pow(d_Mean,-0.0362507715501)*Math.Pow(d_Stuw,-0.651878093618)*Math.Pow(d_Scha,0.178337582776)*Math.Pow(d_BZV,0.185003704603)*Math.Pow(d_TotP,0.0165223749229)*Math.Pow(d_TotN,0.0631033004758) - 0.0323556151742 * Math.Pow(d_Mean,-1.58044412763)*Math.Pow(d_Stuw,0.482045046525)*Math.Pow(d_BZV,-0.625267568974)*Math.Pow(d_TotP,0.323267747236)*Math.Pow(d_TotN,-1.30033187809) - 0.00151900862396 * Math.Pow(d_Stuw,-2.91684658221)*Math.Pow(d_BZV,-1.8751268829)*Math.Pow(d_TotP,1.02305024443)*Math.Pow(d_TotN,0.455460096842) +
         0.0514880730594 * Math.Pow(d_Mean,1.76220423471)*Math.Pow(d_Stuw,-2.33133907611)*Math.Pow(d_Scha,2.74261858867)*Math.Pow(d_BZV,-0.270974677325)*Math.Pow(d_TotP,0.161026524908) + 0.0463050746847 * Math.Pow(d_Mean,-1.2423777401)*Math.Pow(d_Stuw,-2.42318505265)*Math.Pow(d_Scha,-0.176819465008)*Math.Pow(d_BZV,0.382313526778)*Math.Pow(d_TotP,0.154706084521)*Math.Pow(d_TotN,-0.728859588827);

         d_EKR_Vissen = 0.17228941558 - 0.0164368895969 * Math.Pow(d_Mean,0.714892389341)*Math.Pow(d_Stuw,0.476393152894)*Math.Pow(d_Scha,-2.77152202092)*Math.Pow(d_BZV,0.140123778828)*Math.Pow(d_TotP,1.45703304962)*Math.Pow(d_TotN,-2.35758048106) + 0.0438099931672 * Math.Pow(d_Mean,2.75200049078)*Math.Pow(d_Stuw,1.2863859509)*Math.Pow(d_Scha,2.78364915398)*Math.Pow(d_BZV,0.697509292964)*Math.Pow(d_TotP,-0.741524240286)*Math.Pow(d_TotN,0.400895788204) +
         0.279818902439 * Math.Pow(d_Mean,1.60882930335)*Math.Pow(d_Stuw,1.56172642636)*Math.Pow(d_Scha,0.486594865202)*Math.Pow(d_BZV,-0.216736550068)*Math.Pow(d_TotP,0.266744536591)*Math.Pow(d_TotN,-0.0170542999068) - 0.00216658107145 * Math.Pow(d_Mean,0.515681429872)*Math.Pow(d_Stuw,0.321099641959)*Math.Pow(d_BZV,-0.529851157474)*Math.Pow(d_TotP,0.354442531935)*Math.Pow(d_TotN,2.20339227148) - 0.0933924187113 * Math.Pow(d_Mean,2.6170224667)*Math.Pow(d_Stuw,2.65104320846)*Math.Pow(d_Scha,1.86071852855)*Math.Pow(d_BZV,0.0742266192795)*Math.Pow(d_TotP,0.151301176995)*Math.Pow(d_TotN,0.249933396834);
 }

            //punn: DIEP

        private void ApplyPunnDiep() {
         // DIEP computes all four scores from Oeve, Peil, TotP and TotN only. In fytoplankton, the
         // second and third terms have nearly opposite coefficients and close exponents, so they
         // largely offset each other.
         d_EKR_Fytoplankton = -4.69638467929 + 0.587091724347 * Math.Pow(d_Oeve,2.56562699129)*Math.Pow(d_Peil,-3.18866557225)*Math.Pow(d_TotP,-3.18137863186)*Math.Pow(d_TotN,5.64776914821) - 0.588863542477 * Math.Pow(d_Oeve,2.5755661629)*Math.Pow(d_Peil,-3.46075465575)*Math.Pow(d_TotP,-3.18165709273)*Math.Pow(d_TotN,5.64718235402) +
         4.36133809225 * Math.Pow(d_Oeve,-0.0488139336824)*Math.Pow(d_Peil,-0.00435510198744)*Math.Pow(d_TotP,-0.0109042008123)*Math.Pow(d_TotN,-0.0936797949632) + 0.876390489176 * Math.Pow(d_Oeve,0.429204438081)*Math.Pow(d_TotP,-0.177451761688)*Math.Pow(d_TotN,0.622212693972) + 8.54387573735e-05 * Math.Pow(d_Peil,5.44940385085)*Math.Pow(d_TotP,2.56527917648)*Math.Pow(d_TotN,-3.99623852881);


          // The first and last terms again have nearly opposite coefficients and similar
          // exponents, so waterflora follows mostly their difference plus the other terms.
          d_EKR_Waterflora = -0.212464238097 - 0.952651338374 * Math.Pow(d_Oeve,0.797613942345)*Math.Pow(d_Peil,-1.79351028059)*Math.Pow(d_TotP,-0.486935938923)*Math.Pow(d_TotN,0.914051588554) + 0.397950346829 * Math.Pow(d_Oeve,2.7028978966)*Math.Pow(d_Peil,5.46038835644)*Math.Pow(d_TotP,-0.455366263356)*Math.Pow(d_TotN,1.29557049669) - 0.306089342136 * Math.Pow(d_Oeve,2.80789619145)*Math.Pow(d_Peil,6.57213419901)*Math.Pow(d_TotP,-0.5143515946)*Math.Pow(d_TotN,1.63282074491) +
         0.508162030902 * Math.Pow(d_TotN,-0.118248723913) + 0.920085004599 * Math.Pow(d_Oeve,0.85955644657)*Math.Pow(d_Peil,-1.88414983587)*Math.Pow(d_TotP,-0.542396022898)*Math.Pow(d_TotN,0.960993772387);
           
          d_EKR_Macrofauna = 0.480341252634 - 0.0692791023391 * Math.Pow(d_Oeve,1.35362207397)*Math.Pow(d_Peil,-1.20187363056)*Math.Pow(d_TotP,0.177494194194)*Math.Pow(d_TotN,1.46265510413) - 0.240441542193 * Math.Pow(d_Oeve,0.179589057582)*Math.Pow(d_Peil,2.60933793588)*Math.Pow(d_TotP,0.951079188339)*Math.Pow(d_TotN,-0.305837926711) +
         0.0953987357355 * Math.Pow(d_Oeve,-0.0904710443263)*Math.Pow(d_Peil,3.27198979795)*Math.Pow(d_TotP,1.20486142003)*Math.Pow(d_TotN,-0.649101282336) + 0.0660004559684 * Math.Pow(d_Oeve,1.93220793062)*Math.Pow(d_Peil,0.924737870811)*Math.Pow(d_TotP,0.700408460225)*Math.Pow(d_TotN,1.34206995094) + 0.140561336409 * Math.Pow(d_Oeve,1.87022059327)*Math.Pow(d_Peil,1.52930724799)*Math.Pow(d_TotP,0.0337456041671);

          d_EKR_Vissen = 0.601845537228 - 0.0484099115099 * Math.Pow(d_Peil,0.605732524218)*Math.Pow(d_TotP,0.760967679877) - 0.47477063677 * Math.Pow(d_Oeve,-0.664623786635)*Math.Pow(d_Peil,-1.11862970723)*Math.Pow(d_TotP,-0.316957663411)*Math.Pow(d_TotN,-0.425873699258) + 0.0078925276784 * Math.Pow(d_Oeve,1.77475096768)*Math.Pow(d_Peil,1.93017391693)*Math.Pow(d_TotP,-0.191031504488)*Math.Pow(d_TotN,-1.64355434651) -
         0.119559345604 * Math.Pow(d_Oeve,-0.222771076306)*Math.Pow(d_Peil,-1.86809756376)*Math.Pow(d_TotP,-0.750718493482)*Math.Pow(d_TotN,-1.12721351427) + 0.410311379468 * Math.Pow(d_Oeve,-0.491638924081)*Math.Pow(d_Peil,-1.60270987995)*Math.Pow(d_TotP,-0.594932491215)*Math.Pow(d_TotN,-0.778762136172);
  }


            //punn: ONDI
        private void ApplyPunnOndi() {
         // ONDI reads the same four fields as DIEP and has its own constants for all four scores.
         d_EKR_Fytoplankton = -1.9157282017 - 0.215442337573 * Math.Pow(d_Peil,-1.44543630738)*Math.Pow(d_TotP,-0.581346322005)*Math.Pow(d_TotN,-0.586110049361) + 0.479139741267 * Math.Pow(d_Oeve,1.01071091234)*Math.Pow(d_Peil,-0.923913031952)*Math.Pow(d_TotP,0.905396378325)*Math.Pow(d_TotN,-0.641325766214) -
         0.405283221506 * Math.Pow(d_Oeve,1.46199868074)*Math.Pow(d_Peil,-1.36279384355)*Math.Pow(d_TotP,0.901327422376)*Math.Pow(d_TotN,-0.800572382965) + 0.683908002503 * Math.Pow(d_Oeve,-1.04999653262)*Math.Pow(d_Peil,1.30108032514)*Math.Pow(d_TotP,-0.603764775986)*Math.Pow(d_TotN,0.599799335431) + 1.78804067314 * Math.Pow(d_Oeve,0.446471059707)*Math.Pow(d_Peil,-0.713859769152)*Math.Pow(d_TotP,-0.0409472565725)*Math.Pow(d_TotN,-0.35765454669);

          d_EKR_Waterflora = 3.98301580105 - 0.0416032886737 * Math.Pow(d_Oeve,2.07998178809)*Math.Pow(d_Peil,-1.85465515223)*Math.Pow(d_TotP,-1.86059497721)*Math.Pow(d_TotN,-0.348431444102) - 3.60333816474 * Math.Pow(d_TotN,0.0584930007352) - 0.385964039361 * Math.Pow(d_Oeve,-1.66629230746)*Math.Pow(d_Peil,-2.30111133555)*Math.Pow(d_TotP,0.806162507016)*Math.Pow(d_TotN,-1.71357032197) +
         0.343182379504 * Math.Pow(d_Oeve,-1.71119119072)*Math.Pow(d_Peil,-2.39163541407)*Math.Pow(d_TotP,0.821616562976)*Math.Pow(d_TotN,-1.72827192831) + 0.0886623128335 * Math.Pow(d_Oeve,2.25705184887)*Math.Pow(d_Peil,-0.977354152535)*Math.Pow(d_TotP,-1.57146918784);

          // The second term raises Peil to about 16.3, TotP to about -6.6 and TotN to about 12.6,
          // with a very small coefficient. Over the clamped ranges it can dominate the sum near
          // the upper bounds of Peil and TotN or the lower bound of TotP.
          d_EKR_Macrofauna = 0.623047848986 + 2.30081947478 * Math.Pow(d_Oeve,-1.89381187444)*Math.Pow(d_Peil,0.353112584615)*Math.Pow(d_TotP,0.352208812126)*Math.Pow(d_TotN,-0.197493422415) + 2.518577596e-05 * Math.Pow(d_Peil,16.2790891122)*Math.Pow(d_TotP,-6.5999862573)*Math.Pow(d_TotN,12.6315663077) + 0.00656058610164 * Math.Pow(d_Oeve,3.55246650721)*Math.Pow(d_Peil,2.45586641363)*Math.Pow(d_TotN,-1.21494081019) -
         0.018882043286 * Math.Pow(d_Oeve,-2.45216067485)*Math.Pow(d_TotP,-2.6579559078)*Math.Pow(d_TotN,5.24837966407) - 2.47019526218 * Math.Pow(d_Oeve,-1.82095983197)*Math.Pow(d_Peil,0.348021039305)*Math.Pow(d_TotP,0.351591536664)*Math.Pow(d_TotN,-0.187926299751);

          d_EKR_Vissen = 4.26230579439 - 3.24952442549 * Math.Pow(d_Oeve,-0.779144999501)*Math.Pow(d_Peil,1.08210495166)*Math.Pow(d_TotP,-0.35437810244)*Math.Pow(d_TotN,0.221355648551) - 0.0117384887398 * Math.Pow(d_Oeve,-3.48929494694)*Math.Pow(d_Peil,7.71012936804)*Math.Pow(d_TotN,-0.71539510985) - 2.56573478165 * Math.Pow(d_Oeve,0.855325088827)*Math.Pow(d_Peil,-0.953671665769)*Math.Pow(d_TotP,0.402961700035)*Math.Pow(d_TotN,-0.0337518126529) +
         1.04798056224 * Math.Pow(d_Oeve,-1.40810462648)*Math.Pow(d_Peil,2.63625946554)*Math.Pow(d_TotP,-0.667040697959)*Math.Pow(d_TotN,0.439248807172) + 0.894048679583 * Math.Pow(d_Oeve,1.35772753027)*Math.Pow(d_Peil,-1.43702197286)*Math.Pow(d_TotP,0.613979509724);
  }



            //punn: KANA
        private void ApplyPunnKana() {
         // KANA reads Oeve, Peil, Onde, Sche, TotP and TotN, and it is the only cluster that uses
         // Sche.
         d_EKR_Fytoplankton = -4.33823059924 + 0.408094109452 * Math.Pow(d_Oeve,0.136111605579)*Math.Pow(d_Peil,-0.172683400686)*Math.Pow(d_Onde,-4.7779021877)*Math.Pow(d_Sche,-1.36819506181)*Math.Pow(d_TotP,0.296528103428)*Math.Pow(d_TotN,0.567877828066) + 0.336863637032 * Math.Pow(d_Oeve,0.832729292128)*Math.Pow(d_Peil,0.553018143631)*Math.Pow(d_Onde,-0.957923880783)*Math.Pow(d_Sche,-1.80762127398)*Math.Pow(d_TotP,-0.138421322047)*Math.Pow(d_TotN,1.99181311284) - 0.0199209156396 * Math.Pow(d_Oeve,-0.132087068039)*Math.Pow(d_Peil,0.68665051055)*Math.Pow(d_Onde,-2.25406872353)*Math.Pow(d_Sche,0.421377679907)*Math.Pow(d_TotP,0.320478136163)*Math.Pow(d_TotN,-2.70044429559) -
         0.405457959691 * Math.Pow(d_Oeve,0.218300009616)*Math.Pow(d_Peil,-0.0860681182612)*Math.Pow(d_Onde,-4.69423503942)*Math.Pow(d_Sche,-1.44132558089)*Math.Pow(d_TotP,0.301065531576)*Math.Pow(d_TotN,0.744816890498) + 4.56980750181 * Math.Pow(d_Oeve,-0.0150032304197)*Math.Pow(d_Peil,0.0108813591832)*Math.Pow(d_Onde,0.0723018840123)*Math.Pow(d_Sche,0.0931942631327)*Math.Pow(d_TotP,-0.010084687081)*Math.Pow(d_TotN,-0.119456629059);

          d_EKR_Waterflora = -0.181616284016 - 2.10389354109 * Math.Pow(d_Oeve,-0.173030375282)*Math.Pow(d_Peil,0.0380875187174)*Math.Pow(d_Onde,0.552004113001)*Math.Pow(d_Sche,1.58400149634)*Math.Pow(d_TotP,-0.854566008439)*Math.Pow(d_TotN,0.37359006626) + 0.711022002135 * Math.Pow(d_Oeve,-0.228313907884)*Math.Pow(d_Peil,-0.0615171479109)*Math.Pow(d_Onde,0.702089688373)*Math.Pow(d_Sche,3.82580920657)*Math.Pow(d_TotP,-0.926515893511)*Math.Pow(d_TotN,0.32429111721) - 1.58091975146 * Math.Pow(d_Oeve,0.599388730221)*Math.Pow(d_Peil,1.51351361048)*Math.Pow(d_Onde,-4.38393511081)*Math.Pow(d_Sche,2.5395339481)*Math.Pow(d_TotP,-0.358124352002)*Math.Pow(d_TotN,-0.326570725757) +
         1.64120492204 * Math.Pow(d_Oeve,0.580875215065)*Math.Pow(d_Peil,1.43423869479)*Math.Pow(d_Onde,-4.35271597812)*Math.Pow(d_Sche,2.51311034511)*Math.Pow(d_TotP,-0.356663595792)*Math.Pow(d_TotN,-0.306443422784) + 1.60158655058 * Math.Pow(d_Oeve,0.109622989518)*Math.Pow(d_Peil,0.230397436392)*Math.Pow(d_Onde,0.636452689675)*Math.Pow(d_TotP,-0.440079050888)*Math.Pow(d_TotN,0.189643734286);

          d_EKR_Macrofauna = 0.584073070474 + 0.775723973307 * Math.Pow(d_Oeve,-1.54648946597)*Math.Pow(d_Peil,0.339313045694)*Math.Pow(d_Onde,0.127281169423)*Math.Pow(d_Sche,0.870395679193)*Math.Pow(d_TotP,0.131633564038)*Math.Pow(d_TotN,0.754802421037) - 0.255425911353 * Math.Pow(d_Oeve,-2.79336571943)*Math.Pow(d_Peil,0.18111767376)*Math.Pow(d_Onde,-0.23295190844)*Math.Pow(d_Sche,1.04476565399)*Math.Pow(d_TotN,0.643302919194) +
         0.459992334653 * Math.Pow(d_Oeve,1.61701964243)*Math.Pow(d_Peil,1.46425890809)*Math.Pow(d_Onde,-1.16861335541)*Math.Pow(d_Sche,-0.292931689418)*Math.Pow(d_TotP,0.326121115612)*Math.Pow(d_TotN,1.30907495488) - 1.73376906718 * Math.Pow(d_Oeve,0.876323361233)*Math.Pow(d_Peil,0.701570555866)*Math.Pow(d_Onde,0.0932511601899)*Math.Pow(d_Sche,0.294154756156)*Math.Pow(d_TotP,0.3450519636)*Math.Pow(d_TotN,0.914129426655) + 0.586651476355 * Math.Pow(d_Oeve,2.25652714107)*Math.Pow(d_Peil,0.47383186544)*Math.Pow(d_Onde,0.940084419443)*Math.Pow(d_Sche,0.644176961387)*Math.Pow(d_TotP,0.48052095302)*Math.Pow(d_TotN,0.6069452601);

          d_EKR_Vissen = 0.212907078539 + 1.40706785339 * Math.Pow(d_Oeve,-0.748825462577)*Math.Pow(d_Peil,-1.1375491549)*Math.Pow(d_Onde,-3.49125786342)*Math.Pow(d_Sche,-0.0777992534798)*Math.Pow(d_TotP,-0.505110694981)*Math.Pow(d_TotN,-1.13165769537) - 0.924885615221 * Math.Pow(d_Oeve,-0.344393608852)*Math.Pow(d_Peil,-1.11868146668)*Math.Pow(d_Onde,-2.30366559316)*Math.Pow(d_Sche,0.215301141487)*Math.Pow(d_TotP,-0.479682938941)*Math.Pow(d_TotN,-1.36180683476) + 0.0510825529937 * Math.Pow(d_Oeve,2.42640908775)*Math.Pow(d_Peil,4.09484145832)*Math.Pow(d_Sche,-2.70535222549)*Math.Pow(d_TotP,-0.228367555822)*Math.Pow(d_TotN,0.600819691188) +
         0.504983532092 * Math.Pow(d_Oeve,0.349870963863)*Math.Pow(d_Peil,-0.512155689001)*Math.Pow(d_Onde,-0.630620384144)*Math.Pow(d_Sche,0.949962432621)*Math.Pow(d_TotP,-0.24402449403)*Math.Pow(d_TotN,-0.83078703102) - 0.654861446328 * Math.Pow(d_Oeve,-0.903600851823)*Math.Pow(d_Peil,-1.10751562503)*Math.Pow(d_Onde,-4.36275698563)*Math.Pow(d_Sche,-0.146457396746)*Math.Pow(d_TotP,-0.498621344443)*Math.Pow(d_TotN,-0.954740974185);
 }


            //punn: SLOT
        private void ApplyPunnSlot() {
         // SLOT leaves fytoplankton at -1 and reads Oeve, Peil, Onde, TotP and TotN for the other
         // three scores.
         d_EKR_Fytoplankton = -1;

         d_EKR_Waterflora = 0.703747703272 - 0.0108181404808 * Math.Pow(d_Oeve,-1.32511788846)*Math.Pow(d_Peil,-1.65263147362)*Math.Pow(d_TotP,0.575155384165)*Math.Pow(d_TotN,-1.86495644857) - 0.482188030171 * Math.Pow(d_Oeve,-0.510841447134)*Math.Pow(d_Peil,0.875459677884)*Math.Pow(d_Onde,0.485873191798)*Math.Pow(d_TotP,0.195676871393)*Math.Pow(d_TotN,0.0456012399245) + 0.509672276806 * Math.Pow(d_Peil,0.938258363768)*Math.Pow(d_Onde,1.11885461078)*Math.Pow(d_TotP,-0.146425972551)*Math.Pow(d_TotN,0.267550071796) - 0.37769989285 * Math.Pow(d_Oeve,1.38271636472)*Math.Pow(d_Peil,-0.467425004251)*Math.Pow(d_Onde,-0.360956127561)*Math.Pow(d_TotP,-0.649304816358)*Math.Pow(d_TotN,1.44707772379) + 0.16589501283 * Math.Pow(d_Oeve,1.60963715273)*Math.Pow(d_Peil,-0.352251986648)*Math.Pow(d_Onde,-0.394157240716)*Math.Pow(d_TotP,-1.10511547893)*Math.Pow(d_TotN,2.35362768626);

         d_EKR_Macrofauna = 0.117875161294 + 0.518122052427 * Math.Pow(d_Oeve,2.29991676824)*Math.Pow(d_Peil,-1.89642707964)*Math.Pow(d_Onde,-0.99726716028)*Math.Pow(d_TotP,0.0546633569239)*Math.Pow(d_TotN,0.633150983859) - 0.433719581094 * Math.Pow(d_Peil,-0.641711009794)*Math.Pow(d_Onde,1.99889130751)*Math.Pow(d_TotP,-0.393014781855)*Math.Pow(d_TotN,0.463129554798) - 0.680713412998 * Math.Pow(d_Oeve,2.19346316622)*Math.Pow(d_Peil,-1.47576942587)*Math.Pow(d_Onde,-0.70516089291)*Math.Pow(d_TotP,0.100771669567)*Math.Pow(d_TotN,0.500834183954) + 1.10853878318 * Math.Pow(d_Oeve,0.326678582489)*Math.Pow(d_Onde,0.580383339349)*Math.Pow(d_TotP,-0.120985291407)*Math.Pow(d_TotN,0.103332852525) -
         0.0426944216094 * Math.Pow(d_Oeve,2.04003058853)*Math.Pow(d_Peil,-2.29614132678)*Math.Pow(d_Onde,-3.05322149468)*Math.Pow(d_TotP,-0.18073012242)*Math.Pow(d_TotN,0.996292870309);

         d_EKR_Vissen = 2.07698802203 + 0.149715471454 * Math.Pow(d_Peil,1.62816614154)*Math.Pow(d_Onde,-0.137554339496)*Math.Pow(d_TotP,-0.520770249672)*Math.Pow(d_TotN,-1.91615994386) + 0.482017713775 * Math.Pow(d_Oeve,0.515959761969)*Math.Pow(d_Peil,0.842802800824)*Math.Pow(d_Onde,1.37837982884)*Math.Pow(d_TotP,-0.0940852420118)*Math.Pow(d_TotN,-0.54723480638) - 1.33895721686 * Math.Pow(d_Peil,0.207878766899)*Math.Pow(d_Onde,0.531449237641)*
         Math.Pow(d_TotP,0.0679753638331)*Math.Pow(d_TotN,-0.0583818491115) - 0.383491873364 * Math.Pow(d_Peil,1.12844341209)*Math.Pow(d_Onde,0.500685118843)*Math.Pow(d_TotP,-0.514038211757)*Math.Pow(d_TotN,-1.44424727229) - 0.325395268314 * Math.Pow(d_Peil,-0.356814650464)*Math.Pow(d_Onde,-1.00506703342)*Math.Pow(d_TotP,0.0572689510855)*Math.Pow(d_TotN,0.158681347397);
 }


            //punn: ZWAK
        private void ApplyPunnZwak() {
         // ZWAK and BRAK are the only clusters that read Conn and Chl. Both compute all four
         // scores from Oeve, Peil, Onde, Conn, Chl, TotP and TotN.
         d_EKR_Fytoplankton = -1.53447075782 + 0.214870175474 * Math.Pow(d_Oeve,0.389916673897)*Math.Pow(d_Peil,0.998372625622)*Math.Pow(d_Onde,0.889219118544)*Math.Pow(d_Conn,0.593601163492)*Math.Pow(d_Chl,-0.667654773576)*Math.Pow(d_TotP,0.856928711852)*Math.Pow(d_TotN,-1.28110302646) + 0.0179872453554 * Math.Pow(d_Oeve,0.727520985334)*Math.Pow(d_Peil,1.99393248201)*Math.Pow(d_Onde,-1.33193719087)*Math.Pow(d_Conn,1.86160604456)*Math.Pow(d_Chl,-1.12433383729)*Math.Pow(d_TotP,1.08848177571) -
         0.148554076163 * Math.Pow(d_Oeve,0.2929416438)*Math.Pow(d_Peil,1.70988211807)*Math.Pow(d_Onde,0.794614080873)*Math.Pow(d_Conn,1.63038166771)*Math.Pow(d_Chl,-0.958938469929)*Math.Pow(d_TotP,1.02828361198)*Math.Pow(d_TotN,-1.51211959019) + 1.24100190674 * Math.Pow(d_Peil,0.219964878627)*Math.Pow(d_Onde,-0.125838837489)*Math.Pow(d_Conn,0.722411274544)*Math.Pow(d_Chl,-0.155715553171)*Math.Pow(d_TotP,0.0106627259218)*Math.Pow(d_TotN,-0.282614731973) + 0.766869180685 * Math.Pow(d_Oeve,-0.0338387053068)*Math.Pow(d_Peil,-0.505785829032)*Math.Pow(d_Onde,-0.132198414341)*Math.Pow(d_Conn,-0.673153993336)*Math.Pow(d_Chl,0.42565639429)*Math.Pow(d_TotP,-0.305001377036)*Math.Pow(d_TotN,0.225687361129);


         d_EKR_Waterflora = -0.714787119727 - 1.04891685882 * Math.Pow(d_Oeve,-1.37364522637)*Math.Pow(d_Peil,-1.15045715481)*Math.Pow(d_Onde,2.96267476508)*Math.Pow(d_Conn,0.808334399103)*Math.Pow(d_Chl,1.02402859347)*Math.Pow(d_TotP,-0.904912050505)*Math.Pow(d_TotN,0.00327318957314) + 0.1524271599 * Math.Pow(d_Oeve,0.389694323744)*Math.Pow(d_Peil,-0.0592058296494)*Math.Pow(d_Onde,-1.99884405878)*Math.Pow(d_Conn,0.394669583451)*Math.Pow(d_Chl,0.0532792625901)*Math.Pow(d_TotP,0.131251029801)*Math.Pow(d_TotN,-0.0246698533625) + 1.87928445353 * Math.Pow(d_Oeve,-0.398747074704)*Math.Pow(d_Peil,-0.539546539395)*Math.Pow(d_Onde,1.61581249384)*Math.Pow(d_Conn,0.379702602963)*Math.Pow(d_Chl,0.487702650413)*Math.Pow(d_TotP,-0.489167749893)*Math.Pow(d_TotN,0.00497503763327) + 0.0492065636027 * Math.Pow(d_Oeve,-0.731615523163)*Math.Pow(d_Peil,0.48830766349)*Math.Pow(d_Conn,0.467031250874)*Math.Pow(d_Chl,1.09141420457)*Math.Pow(d_TotP,-1.20249144246)*Math.Pow(d_TotN,-0.807021172789) + 0.139940427866 * Math.Pow(d_Oeve,-0.240864554207)*Math.Pow(d_Peil,0.751564558556)*Math.Pow(d_Onde,0.866718476079)*Math.Pow(d_Conn,-0.257616616727)*Math.Pow(d_Chl,-0.393374086814)*Math.Pow(d_TotP,0.31314173301)*Math.Pow(d_TotN,-0.374902542042);

         d_EKR_Macrofauna = 0.287633033092 + 0.00241984132679 * Math.Pow(d_Oeve,-1.74016601011)*Math.Pow(d_Onde,-1.02113596626)*Math.Pow(d_Conn,0.269554293307)*Math.Pow(d_Chl,1.26471797455)*Math.Pow(d_TotP,1.30860794558)*Math.Pow(d_TotN,-1.12530409588) - 0.0101573804611 * Math.Pow(d_Oeve,-1.16202670366)*Math.Pow(d_Peil,-0.810468427516)*Math.Pow(d_Onde,0.166686463466)*Math.Pow(d_Conn,0.448966662991)*Math.Pow(d_Chl,1.23229536482)*Math.Pow(d_TotP,0.982705971744)*Math.Pow(d_TotN,-0.393398188746) - 0.252199893515 * Math.Pow(d_Oeve,1.7227820416)*Math.Pow(d_Peil,-1.07467221236)*Math.Pow(d_Onde,0.739659674669)*Math.Pow(d_Conn,0.201311943531)*Math.Pow(d_Chl,0.983677468042)*Math.Pow(d_TotP,-0.974857385347)*Math.Pow(d_TotN,0.788323244803) + 0.0696057982536 * Math.Pow(d_Oeve,-0.145836781029)*Math.Pow(d_Peil,-1.29138227687)*Math.Pow(d_Onde,0.504825954479)*Math.Pow(d_Conn,0.0320882046469)*Math.Pow(d_Chl,0.808875269217)*Math.Pow(d_TotP,0.169120643172)*Math.Pow(d_TotN,0.350166482786) + 0.374110417756 * Math.Pow(d_Oeve,0.788781208453)*Math.Pow(d_Peil,0.363458180333)*Math.Pow(d_Onde,0.471091741837)*Math.Pow(d_Conn,0.273002348673)*Math.Pow(d_Chl,0.598243558023)*Math.Pow(d_TotP,-0.486228848865)*Math.Pow(d_TotN,0.145178545371);

         // TotP enters only the third term of vissen, so changes in TotP move this score only
         // through that term.
         d_EKR_Vissen = 3.07376360664 - 3.93388301441 * Math.Pow(d_Oeve,0.142835264746)*Math.Pow(d_Peil,0.0688229200634)*Math.Pow(d_Onde,0.375680666911)*Math.Pow(d_Conn,0.153307197381)*Math.Pow(d_Chl,-0.041689931334)*Math.Pow(d_TotN,-0.0209797242735) - 0.000896286329202 * Math.Pow(d_Oeve,-2.75522378874)*Math.Pow(d_Peil,-2.56759094915)*Math.Pow(d_Onde,-3.97324760359)*Math.Pow(d_TotN,0.652655670335) - 0.161826296484 * Math.Pow(d_Oeve,-1.73875798705)*Math.Pow(d_Peil,2.84225040692)*Math.Pow(d_Onde,3.66658057034)*Math.Pow(d_Conn,1.63053885139)*Math.Pow(d_Chl,0.278733165795)*Math.Pow(d_TotP,0.170030631754)*Math.Pow(d_TotN,-0.488762565929) - 0.06241975349 * Math.Pow(d_Oeve,-0.498439162164)*Math.Pow(d_Onde,-0.899550439692)*Math.Pow(d_Conn,-1.30384953607)*Math.Pow(d_Chl,0.729090503032)*Math.Pow(d_TotN,-0.402551496305) + 1.53252972812 * Math.Pow(d_Oeve,0.439031876535)*Math.Pow(d_Peil,0.36374844418)*Math.Pow(d_Onde,1.43717275445)*Math.Pow(d_Conn,0.609293731485)*Math.Pow(d_TotN,-0.213735441865);
}

            //punn: BRAK
        private void ApplyPunnBrak() {
         // BRAK reads the same seven fields as ZWAK with its own constants. In fytoplankton the
         // fourth term has by far the largest coefficient, about 2.03.
         d_EKR_Fytoplankton = -0.526705087832 + 0.000271003124451 * Math.Pow(d_Oeve,0.902098072832)*Math.Pow(d_Peil,-0.592947432454)*Math.Pow(d_Onde,-3.08865649842)*Math.Pow(d_Conn,3.52444824664)*Math.Pow(d_Chl,-1.30181881521)*Math.Pow(d_TotP,2.25180764004)*Math.Pow(d_TotN,0.101036736141) - 0.0420755112391 * Math.Pow(d_Oeve,4.73237693636)*Math.Pow(d_Peil,1.62388150216)*Math.Pow(d_Onde,-3.31886514652)*Math.Pow(d_Conn,-0.296095371238)*Math.Pow(d_Chl,-0.239212201549)*Math.Pow(d_TotP,0.274912447054)*Math.Pow(d_TotN,-0.31601185399) - 0.0291315515083 * Math.Pow(d_Oeve,1.75735294246)*Math.Pow(d_Peil,-0.948175604972)*Math.Pow(d_Onde,-2.36026097768)*Math.Pow(d_Conn,-0.598851391577)*Math.Pow(d_Chl,-0.533593574967)*Math.Pow(d_TotP,0.763486239598) + 2.02983220604 * Math.Pow(d_Oeve,0.853530693217)*Math.Pow(d_Peil,-0.199853237297)*Math.Pow(d_Onde,-0.873847392401)*Math.Pow(d_Conn,-0.0294848977136)*Math.Pow(d_Chl,-0.0982880009389)*Math.Pow(d_TotP,-0.0334111121043)*Math.Pow(d_TotN,-0.168432187701) -
         0.667821983145 * Math.Pow(d_Oeve,1.63885798279)*Math.Pow(d_Peil,-0.831083120302)*Math.Pow(d_Onde,-1.85234313712)*Math.Pow(d_Chl,-0.23953985565)*Math.Pow(d_TotP,-0.129011661494)*Math.Pow(d_TotN,-0.266570215127);

         d_EKR_Waterflora = -0.447656220905 - 0.0734742847238 * Math.Pow(d_Oeve,0.448365891234)*Math.Pow(d_Peil,-2.37498701126)*Math.Pow(d_Onde,-5.48189934044)*Math.Pow(d_Chl,-0.491095570681)*Math.Pow(d_TotP,-0.308378317248)*Math.Pow(d_TotN,0.197981651657) + 0.540878779927 * Math.Pow(d_Oeve,0.0820923264679)*Math.Pow(d_Peil,-0.970255954423)*Math.Pow(d_Onde,-2.5614195797)*Math.Pow(d_Conn,0.646380845964)*Math.Pow(d_Chl,-0.266673650298)*Math.Pow(d_TotP,-0.180494582971)*Math.Pow(d_TotN,0.0929587719501) + 0.114792361582 * Math.Pow(d_Oeve,-0.404669030331)*Math.Pow(d_Peil,0.344975501998)*Math.Pow(d_Onde,-0.295746913142)*Math.Pow(d_Conn,-1.06855008435)*Math.Pow(d_Chl,0.186887180582)*Math.Pow(d_TotP,0.0290963329913)*Math.Pow(d_TotN,-0.0172018555782) + 0.248692991822 * Math.Pow(d_Oeve,1.36579000102)*Math.Pow(d_Peil,0.119530237047)*Math.Pow(d_Onde,3.63654017253)*Math.Pow(d_Conn,0.107953790412)*Math.Pow(d_Chl,0.118075228924)*Math.Pow(d_TotP,0.323089945803)*Math.Pow(d_TotN,-0.427794245654) - 0.0776845207807 * Math.Pow(d_Oeve,1.69734843682)*Math.Pow(d_Peil,0.142327601564)*Math.Pow(d_Onde,4.69398968152)*Math.Pow(d_Conn,0.00011946788349)*Math.Pow(d_Chl,0.139114400792)*Math.Pow(d_TotP,0.475287646909)*Math.Pow(d_TotN,-0.494988953501);

         // The third term depends only on Chl and TotP, with Chl raised to about -2.95, so it is
         // largest at the Chl lower bound, where 0.1^-2.95 is about 900.
         d_EKR_Macrofauna = -0.216942027865 + 1.05864069836 * Math.Pow(d_Oeve,-0.145959128036)*Math.Pow(d_Peil,-0.36018167874)*Math.Pow(d_Onde,0.391874446865)*Math.Pow(d_Conn,0.372126935772)*Math.Pow(d_Chl,-0.354191372945)*Math.Pow(d_TotP,0.211098861838)*Math.Pow(d_TotN,-0.972082815542) - 0.178004138285 * Math.Pow(d_Oeve,-0.0967658005041)*Math.Pow(d_Peil,-0.942711454578)*Math.Pow(d_Onde,0.179256558977)*Math.Pow(d_Conn,1.5212005135)*Math.Pow(d_Chl,-1.03032288626)*Math.Pow(d_TotP,0.714663105986)*Math.Pow(d_TotN,-2.18547536942) + 0.192373357872 * Math.Pow(d_Chl,-2.95433565632)*Math.Pow(d_TotP,0.740464034363) - 1.47509494732 * Math.Pow(d_Peil,0.102323136593)*Math.Pow(d_Onde,0.121000478887)*Math.Pow(d_Conn,-1.1936664783)*Math.Pow(d_Chl,-0.594924782847)*Math.Pow(d_TotP,-0.16048984744)*Math.Pow(d_TotN,-0.425484051503) + 0.424707164682 * Math.Pow(d_Oeve,0.606006906978)*Math.Pow(d_Peil,0.398211305384)*Math.Pow(d_Onde,-0.304952265521)*Math.Pow(d_Conn,-0.931725817737)*Math.Pow(d_Chl,0.19713165907)*Math.Pow(d_TotP,-0.174047176941)*Math.Pow(d_TotN,0.155408001938);

         // Several Chl exponents near 2 make these terms change steeply with Chl. From scaled 0.1
         // to 15, the factor Chl^1.98 grows by 150^1.98, roughly 20000, while terms of opposite
         // sign and similar exponents partly offset each other.
         d_EKR_Vissen = 1.00472990135 + 0.275330795941 * Math.Pow(d_Oeve,0.634430782923)*Math.Pow(d_Peil,-2.31421186348)*Math.Pow(d_Onde,2.35299150526)*Math.Pow(d_Conn,2.93968612121)*Math.Pow(d_Chl,1.98273566141)*Math.Pow(d_TotP,-0.193301828877)*Math.Pow(d_TotN,0.00699760638) - 0.338801998336 * Math.Pow(d_Oeve,0.874026630831)*Math.Pow(d_Peil,-2.55569859765)*Math.Pow(d_Onde,2.61440078001)*Math.Pow(d_Conn,3.1145754361)*Math.Pow(d_Chl,2.16908706896)*Math.Pow(d_TotP,-0.204508291258)*Math.Pow(d_TotN,-0.0742911535832) - 0.625859444106 * Math.Pow(d_Peil,-0.32669629758)*Math.Pow(d_Onde,-0.46425776268)*Math.Pow(d_Conn,-0.2133063013)*Math.Pow(d_Chl,0.025565210662)*Math.Pow(d_TotP,-0.0434245255641)*Math.Pow(d_TotN,0.116058104544) -
         0.0367134788497 * Math.Pow(d_Oeve,-1.04993504415)*Math.Pow(d_Peil,-0.39558284083)*Math.Pow(d_Onde,2.3904723394)*
         Math.Pow(d_Conn,3.12071560608)*Math.Pow(d_Chl,1.23924307594)*Math.Pow(d_TotP,0.00953887976412)*Math.Pow(d_TotN,0.497819968323) + 0.115384195438 * Math.Pow(d_Oeve,1.08014607219)*Math.Pow(d_Peil,-2.73204507275)*Math.Pow(d_Onde,2.84027695863)*Math.Pow(d_Conn,3.28998537893) *Math.Pow(d_Chl,2.32417067638)*Math.Pow(d_TotP,-0.209008097833)*Math.Pow(d_TotN,-0.145266639343);
 }
    }//end class
}//end namespace
