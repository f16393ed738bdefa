// Members of the shared DAL interfaces for LicenseDAL: those the device DAL lacks throw NotSupportedException.
using System;
using System.Collections.Generic;
using Login.BraneLio.Entity.Interface;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class LicenseDAL
    {
        AgenteEsternoMyMB ILicenseDAL.GetAnagraficaAgenteEsterno(String UDID, String CodiceUtente, String Attivi) => throw new NotSupportedException();
        Utente ILicenseDAL.GetDatiDiBase(String codiceUtente) => throw new NotSupportedException();
        void ILicenseDAL.SetLicenza(String CodiceAgenteEsterno, String UDID) => throw new NotSupportedException();
    }
}
