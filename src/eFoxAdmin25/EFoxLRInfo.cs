using System;

namespace eFoxAdmin25
{
    // What the printer reports of the last registered receipt.
    public class EFoxLRInfo
    {
        public String DATUM;
        public Int32 DOKLAD;
        public Int32 REGSTATUS;
        public String RECUID;
        public String OKP;
        public String PKP;
        public Int32 EKASAERROR;
        public String EKASAERRORTEXT;
        public String IDTRANSAC;
        public Decimal SUMA;
    }
}
