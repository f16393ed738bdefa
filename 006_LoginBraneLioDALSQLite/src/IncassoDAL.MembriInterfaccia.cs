// Members of the shared DAL interfaces for IncassoDAL: those the device DAL lacks throw NotSupportedException.
using System;
using System.Collections.Generic;
using Login.BraneLio.Entity.Interface;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class IncassoDAL
    {
        /// <summary>
        /// These members can be reached only through an IIncassoDAL reference. Creating or listing
        /// distinte and saving an outcome all throw, so neither the entities passed in nor the
        /// stored data change.
        /// </summary>
        EsitoInoltro IIncassoDAL.CreaDistinta(Distinta distinta) => throw new NotSupportedException();
        List<Distinta> IIncassoDAL.GetDistinte(string statoElaborazione, bool isDefinitivoOProvvisorio, int? idDistinta, int? idElaborazioneBMS) => throw new NotSupportedException();
        void IIncassoDAL.SetElaborazioneDistinta(int idDistinta, EsitoInoltro ei) => throw new NotSupportedException();
        /// <summary>
        /// The InfoInoltroRecord argument is left untouched.
        /// </summary>
        void IIncassoDAL.SetStatoInoltroIncasso(int idIncasso, InfoInoltroRecord iir) => throw new NotSupportedException();
    }
}
