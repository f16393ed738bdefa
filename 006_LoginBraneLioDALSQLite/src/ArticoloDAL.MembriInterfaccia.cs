// Members of the shared DAL interfaces for ArticoloDAL: those the device DAL lacks throw NotSupportedException.
using System;
using System.Collections.Generic;
using Login.BraneLio.Entity.Interface;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ArticoloDAL
    {
        /// <summary>
        /// Completes the IArticoloDAL contract for this partial class by covering its catalog,
        /// error-link, item-list, balance and B2C members, each of which throws
        /// NotSupportedException before reading any argument. They are explicit interface
        /// implementations, so they can be reached only through an IArticoloDAL reference, never
        /// through an ArticoloDAL variable. A caller bound to the interface compiles normally and
        /// fails only at run time, so it has to catch NotSupportedException or avoid these members
        /// on this implementation.
        /// </summary>
        bool IArticoloDAL.AnnullaElaborazioneCatalogo(int idcatalogo) => throw new NotSupportedException();
        /// <summary>
        /// The link argument is never read, so a null or malformed link raises the same exception
        /// and nothing is validated.
        /// </summary>
        bool IArticoloDAL.CorrezioneLinkInErroreInCatalogoArticoli(Login.BraneLio.Entity.LinkArticoloErratoInCatalogo link) => throw new NotSupportedException();
        void IArticoloDAL.DeleteLinkInErroreInCatalogo(int idcatalogo) => throw new NotSupportedException();
        /// <summary>
        /// No value comes back, not even an empty list, so a caller that loops over the result
        /// never reaches its loop.
        /// </summary>
        System.Collections.Generic.List<Tuple<string,string>> IArticoloDAL.GetArticoliECodiceArticoloXGruppo() => throw new NotSupportedException();
        System.Collections.Generic.List<Tuple<Entity.CoppiaStringhe,Entity.CoppiaStringhe>> IArticoloDAL.GetArticoliECodicePadreXVarianteConUM() => throw new NotSupportedException();
        string IArticoloDAL.GetCodiceFromCodiceInterno(string codiceInterno) => throw new NotSupportedException();
        System.Collections.Generic.Dictionary<string,string> IArticoloDAL.GetListaArticoli() => throw new NotSupportedException();
        /// <summary>
        /// ListaCanali is ignored, so an empty or null channel list changes nothing.
        /// </summary>
        System.Collections.Generic.List<Login.BraneLio.Entity.ArticoloB2C> IArticoloDAL.GetListaArticoliB2C(List<string> ListaCanali) => throw new NotSupportedException();
        System.Collections.Generic.List<Login.BraneLio.Entity.CoppiaValori> IArticoloDAL.GetListaArticoliFigliETaglia(string codiceInternoPadre) => throw new NotSupportedException();
        System.Collections.Generic.List<Login.BraneLio.Entity.ListaIdCaratteristicheTecnicheXArticolo> IArticoloDAL.GetListaCaratteristicheTecnicheXVariante(string CodiceInternoArticolo) => throw new NotSupportedException();
        /// <summary>
        /// The dbConnection object is ignored: an open connection passed in is neither used nor
        /// closed here, and closing it stays the caller's job.
        /// </summary>
        System.Collections.Generic.List<string> IArticoloDAL.GetListaCodiciVariantiFigliAncheSeNonInseribiliFromCodicePadre(string codiceInternoPadre, object dbConnection) => throw new NotSupportedException();
        System.Collections.Generic.List<string> IArticoloDAL.GetListaGruppiArticoloConQtaSuSingoloColoreETaglia(string CodiceSocietario) => throw new NotSupportedException();
        List<Login.BraneLio.Entity.LinkArticoloErratoInCatalogo> IArticoloDAL.GetListaLinkErratiInCatalogo(int idCatalogo) => throw new NotSupportedException();
        /// <summary>
        /// Both GetListaLinkErratiInCatalogo overloads throw, so passing a teac filter gives the
        /// same result as the plain overload.
        /// </summary>
        List<Login.BraneLio.Entity.LinkArticoloErratoInCatalogo> IArticoloDAL.GetListaLinkErratiInCatalogo(int idCatalogo, Login.BraneLio.Entity.TipoErroreArticoloInCatalogo teac) => throw new NotSupportedException();
        System.Collections.Generic.List<Login.BraneLio.Entity.Saldo> IArticoloDAL.GetListaSaldiArticoloXCanale(string CodiceInternoArticolo, List<string> ListaCanali) => throw new NotSupportedException();
        List<Login.BraneLio.Entity.Saldo> IArticoloDAL.GetListaSaldiXArticoloInProduzione(Login.BraneLio.Entity.Articolo pArticolo) => throw new NotSupportedException();
        System.Collections.Generic.List<Login.BraneLio.Entity.SaldoXCalcolo> IArticoloDAL.GetListaSaldiXCalcoloSaldiVarianti() => throw new NotSupportedException();
        System.Collections.Generic.List<Login.BraneLio.Entity.Saldo> IArticoloDAL.GetListaSaldiXListaArticoloInProduzione(System.Collections.Generic.List<string> ListaArtDaFiltrare) => throw new NotSupportedException();
        /// <summary>
        /// The insert throws before any write, so a failed call leaves no partial B2C record.
        /// </summary>
        void IArticoloDAL.InsertArticoloB2C(Login.BraneLio.Entity.ArticoloB2C art) => throw new NotSupportedException();
        /// <summary>
        /// No id is returned, so a caller that expects an int key gets the exception instead of a
        /// sentinel such as zero.
        /// </summary>
        int IArticoloDAL.InsertLinkErroreInCatalogo(Login.BraneLio.Entity.LinkArticoloErratoInCatalogo laec) => throw new NotSupportedException();
        bool IArticoloDAL.IsEsisteCatalogoArticoli(Login.BraneLio.Entity.CatalogoArticoli cat) => throw new NotSupportedException();
        int IArticoloDAL.IsEsisteCatalogoArticoliByNomeFile(string nomefile) => throw new NotSupportedException();
        bool IArticoloDAL.IsEsisteLinkInErroreInCatalogo(Login.BraneLio.Entity.LinkArticoloErratoInCatalogo link) => throw new NotSupportedException();
        /// <summary>
        /// The replace throws before any existing balance is touched, so the stored balances stay
        /// as they were.
        /// </summary>
        void IArticoloDAL.ReplaceSaldiArticolo(System.Collections.Generic.List<Login.BraneLio.Entity.SaldoXCalcolo> saldiXArticolo) => throw new NotSupportedException();
        bool IArticoloDAL.ResetPagineVirtualiCatalogo(int IdCatalogo) => throw new NotSupportedException();
        bool IArticoloDAL.SetPaginaVirtualeXCatalogo(Login.BraneLio.Entity.PaginaVirtualeCatalogo pvc) => throw new NotSupportedException();
        /// <summary>
        /// The call ends the same way whether isInErrore is null, true or false.
        /// </summary>
        bool IArticoloDAL.SetStatoElaborazioneCatalogoByID(int idcatalogo, Login.BraneLio.Entity.StatoProcessoElabCatalogo statoProc, Nullable<bool> isInErrore) => throw new NotSupportedException();
        bool IArticoloDAL.SospendiCatalogo(int idCatalogo, bool isDaSospendere) => throw new NotSupportedException();
        /// <summary>
        /// No StatoProcessoElabCatalogo value is produced, not even the enum default, so callers
        /// cannot read a state from it.
        /// </summary>
        Login.BraneLio.Entity.StatoProcessoElabCatalogo IArticoloDAL.StatoProcessoCatalogoArticoli(int idcatalogo) => throw new NotSupportedException();
        bool IArticoloDAL.UpdateCatalogoArticoli(Login.BraneLio.Entity.CatalogoArticoli cat) => throw new NotSupportedException();
        bool IArticoloDAL.UpdateLinkInErroreInCatalogo(Login.BraneLio.Entity.LinkArticoloErratoInCatalogo link) => throw new NotSupportedException();
    }
}
