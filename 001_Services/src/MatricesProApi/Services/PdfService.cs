/*
 * Loads a stored PDF fully into memory, finding it from its numeric id under the folder named by
 * the PathCarpetaNormasCompletas app setting.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web;

namespace PelsaNex.Services
{
    public class PdfService
    {

        public static Tuple<MemoryStream, String> getPdf(String id)
        {
            string pathDirectory = ConfigurationManager.AppSettings["PathCarpetaNormasCompletas"].ToString();
            long id_normativa = long.Parse(id);
            // The id is split into base-20 digits: the lowest names the file and the next three
            // name nested folders, deepest first. Example: 12345 gives 5.pdf, then 17, 10 and 1,
            // so the path is 1/10/17/5.pdf.
            int folder1 = (int)(id_normativa % 20);
            String file = folder1 + ".pdf";
            id_normativa = id_normativa / 20;
            int folder2 = (int)(id_normativa % 20);
            id_normativa = id_normativa / 20;
            int folder3 = (int)(id_normativa % 20);
            id_normativa = id_normativa / 20;
            int folder4 = (int)(id_normativa % 20);
            string path = Path.Combine(pathDirectory, folder4.ToString(), folder3.ToString(), folder2.ToString(), file);

            // Devuelve el puntero al pdf y su nombre
            return new Tuple<MemoryStream, string>(new MemoryStream(System.IO.File.ReadAllBytes(path)), file);
        }
    }
}
