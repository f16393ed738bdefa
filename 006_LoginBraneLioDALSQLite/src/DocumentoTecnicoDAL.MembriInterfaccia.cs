// Members of the shared DAL interfaces for DocumentoTecnicoDAL: those the device DAL lacks throw NotSupportedException.
using System;
using System.Collections.Generic;
using Login.BraneLio.Entity.Interface;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class DocumentoTecnicoDAL
    {
        /// <summary>
        /// Being an explicit interface implementation, this member and those below it can be
        /// reached only through an IDocumentoTecnicoDAL reference. Each call throws before it reads
        /// its arguments or touches the database.
        /// </summary>
        List<CatalogoArticoli> IDocumentoTecnicoDAL.GetListaDocumentiTecniciArticolo(int statoElaborazione, int idcatalogo) => throw new NotSupportedException();
        /// <summary>
        /// None of the id generators returns a value, so a caller that feeds a GetNewId result into
        /// an Update call fails at the first step.
        /// </summary>
        int IDocumentoTecnicoDAL.GetNewIdNodoStrutturaGenerica(int IdStruttura) => throw new NotSupportedException();
        int IDocumentoTecnicoDAL.GetNewIdStrutturaGenerica() => throw new NotSupportedException();
        int IDocumentoTecnicoDAL.GetNewIdStrutturaGenericaXTabella() => throw new NotSupportedException();
        /// <summary>
        /// The update members throw before anything is written, so the objects passed in and the
        /// stored data stay unchanged.
        /// </summary>
        void IDocumentoTecnicoDAL.UpdateMD5DocumentoTecnico(CatalogoArticoli cat, String newMD5) => throw new NotSupportedException();
        void IDocumentoTecnicoDAL.UpdateRigaStrutturaGenerica(RigaStrutturaGenerica rsg) => throw new NotSupportedException();
        void IDocumentoTecnicoDAL.UpdateStrutturaGenericaXTabella(StrutturaGenericaXTabella sgxt) => throw new NotSupportedException();
        void IDocumentoTecnicoDAL.UpdateTestataStrutturaGenerica(TestataStrutturaGenerica tsg) => throw new NotSupportedException();
    }
}
