/*
 * Copies a semicolon-separated table to an output file, appending four column names to its header
 * and writing each data row as rebuilt by a punn instance. A key=value mapping file supplies the
 * column names, and the constructor reads it before anything else. ReadAnalyseAndWriteEKR then
 * writes the extended header and calls ExtractOrderFromHeader to store each mapped column's index
 * in d_punn.d_pos_in_string. Only after that does it pass every remaining line to
 * d_punn.ExtractDataFromString and write back d_punn.d_datastring, so the positions must be filled
 * before the first row is processed.
 */
using System;
using System.IO;

namespace EKRpunn
{
    class EKRfiles
    {
        private string d_mappingfile;
        private string d_inputfile;
        private string d_outputfile;

        private punn d_punn;

        /// <summary>
        /// Column names read from the mapping file, one per key; a key missing from the file leaves
        /// its field null.
        /// </summary>
        private string d_ext_ID;
        private string d_ext_Waterbody;
        private string d_ext_Watertype;
        private string d_ext_Weirs;
        private string d_ext_Meandering;
        private string d_ext_Shading;
        private string d_ext_Banks;
        private string d_ext_LevelControl;
        private string d_ext_Maintenance;
        private string d_ext_Shipping;
        private string d_ext_Connectivity;
        private string d_ext_P_total;
        private string d_ext_N_total;
        private string d_ext_BOD;
        private string d_ext_Chloride;
        private string d_ext_EQRfytoplankton;
        private string d_ext_EQRaquaflora;
        private string d_ext_EQRmacroinv;
        private string d_ext_EQRfish;

        public EKRfiles(string mappingfile, string inputfile, string outputfile)
        {
            d_mappingfile = mappingfile;
            d_inputfile = inputfile;
            d_outputfile = outputfile;

            ExtractMapping();
            d_punn = new punn();
        }

        private void ExtractMapping()
        {
           // Splits each line at its first '=' only, so "P-total=Ptot" sets d_ext_P_total to
           // "Ptot" and a value may itself contain '='. Keys are compared exactly, with no
           // trimming or case folding, so "ID =x" matches no case and is ignored, as is any
           // unknown key. If a key repeats, the later line wins.
           Stream inputStream = File.OpenRead(d_mappingfile);
           StreamReader inputReader = new StreamReader(inputStream);
           while (!inputReader.EndOfStream)
           {
               string   inputString = inputReader.ReadLine();
               int      pp          = inputString.IndexOf('=');
               if (pp < 0) continue;
               string key   = inputString.Substring( 0,pp);
               string value = inputString.Substring(pp+1);
               switch (key)
               {
                   case "ID":               d_ext_ID = value;break;  
                   case "Waterbody":        d_ext_Waterbody = value;break;
                   case "Watertype":        d_ext_Watertype = value;break;
                   case "Weirs":            d_ext_Weirs = value;break;
                   case "Meandering":       d_ext_Meandering = value;break;
                   case "Shading":          d_ext_Shading = value;break;
                   case "Banks":            d_ext_Banks = value;break;
                   case "LevelControl":     d_ext_LevelControl = value;break;
                   case "Maintenance":      d_ext_Maintenance = value;break;
                   case "Shipping":         d_ext_Shipping = value;break;
                   case "Connectivity":     d_ext_Connectivity = value;break;
                   case "P-total":          d_ext_P_total = value;break;
                   case "N-total":          d_ext_N_total = value;break;
                   case "BOD":              d_ext_BOD = value;break;
                   case "Chloride":         d_ext_Chloride = value;break;
                   case "EQRfytoplankton":  d_ext_EQRfytoplankton = value;break;
                   case "EQRaquaflora":     d_ext_EQRaquaflora = value;break;
                   case "EQRmacroinv":      d_ext_EQRmacroinv = value;break;
                   case "EQRfish":          d_ext_EQRfish = value;break;
               }
           }
           inputReader.Close();
           inputStream.Close();
        }

        public void ReadAnalyseAndWriteEKR()
        {
            Stream inputStream = File.OpenRead(d_inputfile);
            StreamReader    inputReader = new StreamReader(inputStream);
            // Passing false overwrites any existing output file instead of appending to it.
            TextWriter      resultWriter = new StreamWriter(d_outputfile,false);

            //read and write header (extended with ekr-stuff)
            string inputString = inputReader.ReadLine();
            // If a name was not in the mapping file, concatenating null adds nothing, so the
            // header gains only a bare ";".
            inputString += ";" + d_ext_EQRfytoplankton;
            inputString += ";" + d_ext_EQRaquaflora;
            inputString += ";" + d_ext_EQRmacroinv;
            inputString += ";" + d_ext_EQRfish;
            resultWriter.WriteLine(inputString);
            // Positions are taken from the extended header, so the four appended names count as
            // fields at the end of it.
            ExtractOrderFromHeader(inputString);

            while (!inputReader.EndOfStream)
            {
                inputString = inputReader.ReadLine();
                d_punn.ExtractDataFromString(inputString);
                resultWriter.WriteLine(d_punn.d_datastring);
            }

            resultWriter.Close();
            inputReader.Close();
            inputStream.Close();
        }
        /// <summary>
        /// Slot numbers in d_pos_in_string are fixed by this method and differ from the mapping
        /// file's key order; for example, Weirs goes to slot 8 and Meandering to slot 7. For the
        /// header "ID;Waterbody;Ptot" with P-total=Ptot, slot 0 gets 0, slot 1 gets 1 and slot 13
        /// gets 2. If a name appears twice, the later index wins. A slot whose name is absent or
        /// null is never written and keeps whatever punn put there.
        /// </summary>
        private void ExtractOrderFromHeader(string header)
        {
            char[] delimiterChars = { ';' };
            string[] fields = header.Split(delimiterChars);
            for (int i = 0; i < fields.Length; i++)
            {
                if (fields[i].Equals(d_ext_ID)) { d_punn.d_pos_in_string[0] = i; }
                if (fields[i].Equals(d_ext_Waterbody)) { d_punn.d_pos_in_string[1] = i; }
                if (fields[i].Equals(d_ext_Watertype)) { d_punn.d_pos_in_string[2] = i; }
                if (fields[i].Equals(d_ext_Banks)) { d_punn.d_pos_in_string[3] = i; }
                if (fields[i].Equals(d_ext_LevelControl)) { d_punn.d_pos_in_string[4] = i; }
                if (fields[i].Equals(d_ext_Maintenance)) { d_punn.d_pos_in_string[5] = i; }
                if (fields[i].Equals(d_ext_Connectivity)) { d_punn.d_pos_in_string[6] = i; }
                if (fields[i].Equals(d_ext_Meandering)) { d_punn.d_pos_in_string[7] = i; }
                if (fields[i].Equals(d_ext_Weirs)) { d_punn.d_pos_in_string[8] = i; }
                if (fields[i].Equals(d_ext_Shading)) { d_punn.d_pos_in_string[9] = i; }
                if (fields[i].Equals(d_ext_Shipping)) { d_punn.d_pos_in_string[10] = i; }
                if (fields[i].Equals(d_ext_BOD)) { d_punn.d_pos_in_string[11] = i; }
                if (fields[i].Equals(d_ext_Chloride)) { d_punn.d_pos_in_string[12] = i; }
                if (fields[i].Equals(d_ext_P_total)) { d_punn.d_pos_in_string[13] = i; }
                if (fields[i].Equals(d_ext_N_total)) { d_punn.d_pos_in_string[14] = i; }
            }

        }
    }
}
