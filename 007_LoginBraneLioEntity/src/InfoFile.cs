using System;
using System.Collections.Generic;


namespace Login.BraneLio.Entity
{
    /// <summary>
    /// Classe informazioni file
    /// </summary>
    public class InfoFile
    {
        /// <summary>
        /// Nome file
        /// </summary>
        public string NameFile { get; set; }

        /// <summary>
        /// EndPoint file
        /// </summary>
        public string EndPoint { get; set; }

        /// <summary>
        /// lunghezza file
        /// </summary>
        public Int64 Length { get; set; }

        /// <summary>
        /// TAG file
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// Data ultimo aggiornamento file
        /// </summary>
        public DateTime Data { get; set; }

        /// <summary>
        /// Chiave che collega il file
        /// </summary>
        public String Codice { get; set; }

        /// <summary>
        /// Il tipo della del file.
        /// Verificare quali codici sono ammessi
        /// </summary>
        public String Type { get; set; }
        /// <summary>
        /// Indica se il file è attivo.
        /// Alcune immagini (per esempio quelle associate a TagFilter) non devono essere abilitate.
        /// Di default TRUE. 
        /// </summary>
        public Boolean IsAttivo { get; set; }
    }


    /// <summary>
    /// Classe Photo.
    /// Contiene le informazioni di una immagine e l'immagine stessa se fosse necessario caricarla a richiesta
    /// </summary>
    public class Photo
    {
        /// <summary>
        /// Bytes dell'immagine
        /// </summary>
        public byte[] img { get; set; }
        /// <summary>
        /// Bytes dell'immagine di thumbnail, 48x48.
        /// </summary>
        public byte[] thumb { get; set; }
        /// <summary>
        /// Nome del file
        /// </summary>
        public String filename { get; set; }
        /// <summary>
        /// Data dell'ultima modifica
        /// </summary>
        public DateTime date { get; set; }
        /// <summary>
        /// Grandezza in byte del file
        /// </summary>
        public long size { get; set; }
        /// <summary>
        /// Codice articolo della foto, se diverso dal codice articolo originale della scheda perchè in fase di ricerca el'articolo è un TAGFILTER
        /// oppure l'articolo è una variante
        /// </summary>
        public string oarti { get; set; }
        /// <summary>
        /// Progressivo immagine popolato di default con 1.
        /// </summary>
        public int progressivo { get; set; }
        /// <summary>
        /// Codice interno imballo
        /// </summary>
        public string articoloCodImballo { get; set; }
        /// <summary>
        /// Oggetto Foto
        /// </summary>
        public Photo()
        {
        }
        /// <summary>
        /// Piccola/Grande.
        /// </summary>
        public bool isPiccola { get; set; }
        /// <summary>
        /// Grande
        /// </summary>
        public bool isGrande { get; set; }

        /// <summary>
        /// Fornitore dell'immagine
        /// </summary>
        public string codFornitore { get; set; }

        /// <summary>
        /// Percorso physical locale dell'immagine.
        /// Usato quando si estrae la foto.
        /// </summary>
        public string pathLocale { get; set; }
        /// <summary>
        ///  Percorso relittivo da cui è possibile estrarre l'immagine dopo download dallo spazio di archiviazione (locale folder)
        /// </summary>
        public string pathRelativoLocale {
            // Read-only and recomputed on every access, as codFornitore followed by filename.
            get
            {
                string pathRelativo=string.Empty;

                try
                {

                    // Path.Combine throws when either part is null. The catch then returns an
                    // empty string rather than failing.
                    pathRelativo = System.IO.Path.Combine(codFornitore, filename);
                }
                catch { }

                return pathRelativo;

            }
        }

        /// <summary>
        /// Override di Equals basato sui campi filename e size
        /// </summary>
        /// <param name="obj">Oggetto Foto</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Two photos are equal when filename and size match. Date, progressivo and the image
            // bytes are ignored.
            Photo other = obj as Photo;
            return other != null && other.filename == this.filename && other.size == this.size;
        }

        /// <summary>
        /// Override di GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash uses filename and size, so two Photo objects that are Equals hash the same.
            // FotoComparer hashes on the same fields that Equals uses.
            return (filename == null ? 0 : filename.GetHashCode()) + (int)size;
        }

        /// <summary>
        /// Classe FotoComparer.
        /// </summary>
        public class FotoComparer : IEqualityComparer<Photo>
        {
            bool IEqualityComparer<Photo>.Equals(Photo x, Photo y)
            {

                // x must not be null, because the call goes through x.
                return x.Equals(y);

            }

            int IEqualityComparer<Photo>.GetHashCode(Photo obj)
            {
                if (obj == null) return 0;
                // The hash adds the filename hash to the size cast to int. A size above
                // Int32.MaxValue wraps, but equal photos still hash the same. A null filename
                // throws here.
                return obj.filename.GetHashCode() + (int)obj.size;
            }
        }



    }
}
