using System;
using System.Linq;
using System.Management;
using System.Web;
using System.Windows.Forms;
using System.Text;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;


namespace Braranex.SDK.CommonsUtils
{
    /// <summary>
    /// Compares by identity only. Equal references always give equal hashes because both come from
    /// the same object, and null hashes to 0.
    /// </summary>
    internal class ReferenceEqualityComparer : System.Collections.Generic.EqualityComparer<object>
    {
        public override bool Equals(object x, object y)
        {
            return ReferenceEquals(x, y);
        }
        public override int GetHashCode(object obj)
        {
            if (ReferenceEquals(obj, null)) return 0;
            return obj.GetHashCode();
        }
    }

    internal static class ArrayExtensions
    {
        public static void ForEach(this System.Array array, System.Action<Array, int[]> action)
        {
            // Needed because ArrayTraverse starts at all-zero indexes, which do not exist when any
            // dimension has length 0.
            if (array.LongLength == 0) return;
            ArrayTraverse walker = new ArrayTraverse(array);
            do action(array, walker.Position);
            while (walker.Step());
        }
    }

    internal class ArrayTraverse
    {
        /// <summary>
        /// This one array is changed in place by Step and handed to every callback, so a caller
        /// that keeps a position must copy it.
        /// </summary>
        public int[] Position;
        private int[] lastIndexes;

        public ArrayTraverse(System.Array array)
        {
            lastIndexes = new int[array.Rank];
            for (int i = 0; i < array.Rank; ++i)
            {
                // Holds the last valid index of each dimension, not the length.
                lastIndexes[i] = array.GetLength(i) - 1;
            }
            Position = new int[array.Rank];
        }

        /// <summary>
        /// Advances like an odometer, with dimension 0 fastest. For a 2x3 array the positions are
        /// [0,0], [1,0], [0,1], [1,1], [0,2], [1,2]. Returns false once every index sits at its
        /// maximum.
        /// </summary>
        public bool Step()
        {
            for (int i = 0; i < Position.Length; ++i)
            {
                if (Position[i] < lastIndexes[i])
                {
                    Position[i]++;
                    for (int j = 0; j < i; j++)
                    {
                        Position[j] = 0;
                    }
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Metodi di utilità per la gestione delle Directory
    /// </summary>
    public static class DirectoriesUtils
    {
        /// <summary>
        /// Copia il contenuto della directory specificata all'interno della directory di destinazione
        /// <para></para> N.B. Il percorso della directory di dertsinazione verrà automaticamente integrato con la sotto-directory {NomeDirOriginale}
        /// </summary>
        /// <param name="directoryPath">Percorso della directory di origine</param>
        /// <param name="destinationPath">Percorso della directory di destinazione</param>
        /// <param name="overwrite">Richiede di sovrascrivere i file eventualmente esistenti</param>
        /// <param name="recoursive">Richiede di copiare ricorsivamente le eventuali sotto-directory contenute nella directory di origine</param>
        public static void CopyAsSubDirectory(string directoryPath, string destinationPath, bool overwrite, bool recoursive)
        {
            CopyAsSubDirectory(directoryPath, destinationPath, overwrite, recoursive, false);
        }

        /// <summary>
        /// Copia il contenuto della directory specificata all'interno della directory di destinazione
        /// <para></para> N.B. Il percorso della directory di dertsinazione verrà automaticamente integrato con la sotto-directory {NomeDirOriginale}
        /// </summary>
        /// <param name="directoryPath">Percorso della directory di origine</param>
        /// <param name="destinationPath">Percorso della directory di destinazione</param>
        /// <param name="overwrite">Richiede di sovrascrivere i file eventualmente esistenti</param>
        /// <param name="recoursive">Richiede di copiare ricorsivamente le eventuali sotto-directory contenute nella directory di origine</param>
        /// <param name="resetFilesAttributes">Quando True elimina gli attributi ai file, impostandoli a Normal</param>
        public static void CopyAsSubDirectory(string directoryPath, string destinationPath, bool overwrite, bool recoursive, bool resetFilesAttributes)
        {
            string fullDestinationPath;

            // A directoryPath ending in a separator makes Path.GetFileName return an empty string,
            // so no folder name is taken from it.
            fullDestinationPath = PathsUtils.CombineWinPath(new string[] { destinationPath, Path.GetFileName(directoryPath) });
            Copy(directoryPath, fullDestinationPath, overwrite, recoursive, resetFilesAttributes);
        }


        /// <summary>
        /// Copia il contenuto della directory specificata all'interno della directory di destinazione
        /// </summary>
        /// <param name="directoryPath">Percorso della directory di origine</param>
        /// <param name="destinationPath">Percorso della directory di destinazione</param>
        /// <param name="overwrite">Richiede di sovrascrivere i file eventualmente esistenti</param>
        /// <param name="recoursive">Richiede di copiare ricorsivamente le eventuali sotto-directory contenute nella directory di origine</param>
        public static void Copy(string directoryPath, string destinationPath, bool overwrite, bool recoursive)
        {
            Copy(directoryPath, destinationPath, overwrite, recoursive, false);
        }

        /// <summary>
        /// Copia il contenuto della directory specificata all'interno della directory di destinazione
        /// </summary>
        /// <param name="directoryPath">Percorso della directory di origine</param>
        /// <param name="destinationPath">Percorso della directory di destinazione</param>
        /// <param name="overwrite">Richiede di sovrascrivere i file eventualmente esistenti</param>
        /// <param name="recoursive">Richiede di copiare ricorsivamente le eventuali sotto-directory contenute nella directory di origine</param>
        /// <param name="resetFilesAttributes">Quando True elimina gli attributi ai file, impostandoli a Normal</param>
        public static void Copy(string directoryPath, string destinationPath, bool overwrite, bool recoursive, bool resetFilesAttributes)
        {
            DirectoryInfo sourceDirInfo = new DirectoryInfo(directoryPath);
            DirectoryInfo destinationDirInfo;
            FileInfo[] fileInfos;
            string destinationFilePath;
            DirectoryInfo[] directoriesInfo;
            string destinationDirectoryPath;


            if (!(sourceDirInfo.Exists))  throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + directoryPath);

            destinationDirInfo = new DirectoryInfo(destinationPath);
            if (!(destinationDirInfo.Exists) )  destinationDirInfo.Create();
            // Refreshes the cached state so it matches the folder that may just have been created.
            destinationDirInfo.Refresh();

            // Copia i file presenti nella directory di origine nella directory di destinazione
            fileInfos = sourceDirInfo.GetFiles();
            foreach (FileInfo fileInfo in fileInfos)
            {
                destinationFilePath= PathsUtils.CombineWinPath(new string[] { destinationDirInfo.FullName, fileInfo.Name });
                // With overwrite false an existing target makes CopyTo throw IOException. Files
                // copied before that stay in place, and nothing is rolled back.
                fileInfo.CopyTo(destinationFilePath, overwrite);

                if (resetFilesAttributes) File.SetAttributes(destinationFilePath, FileAttributes.Normal);
            }

            // Copia le eventuali sotto-directory presenti nella directory di origine nella directory di destinazione
            if (recoursive)
            {
                // Subfolders are listed only after the destination exists. When copying
                // recursively, the destination must not lie inside the source, or the copy being
                // made is enumerated and copied into itself again and again.
                directoriesInfo = sourceDirInfo.GetDirectories();
                foreach (DirectoryInfo directoryInfo in directoriesInfo)
                {
                    destinationDirectoryPath = PathsUtils.CombineWinPath(new string[] { destinationPath, directoryInfo.Name });
                    Copy(directoryInfo.FullName, destinationDirectoryPath, overwrite, recoursive, resetFilesAttributes);
                }
            }
        }

        /// <summary>
        /// Verifica la validità del nome della directory
        /// </summary>
        /// <param name="DirectoryName">Nome da testare</param>
        public static bool CheckNameValidity(string DirectoryName)
        {
            if (DirectoryName.IsEmpty()) return false;

            // Only characters that are invalid anywhere in a path are rejected, so separators pass
            // and a nested relative path counts as valid.
            char[] invalidPathChars = Path.GetInvalidPathChars();

            foreach (char DirectoryNameChar in DirectoryName.ToCharArray())
            {
                foreach (char invalidPathChar in invalidPathChars)
                {
                    if (DirectoryNameChar == invalidPathChar) return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Crea la directory indicata dal file Path indicato
        /// </summary>
        /// <param name="filePath">Percorso del file</param>
        public static bool TryToCreateFromFileName(string filePath)
        {
            if (filePath.IsEmpty()) return false;

            // Creates the parent folder of the given file path, not a folder named after the file.
            FileInfo fileInfo = new FileInfo(filePath);
            return TryToCreate(fileInfo.DirectoryName);
        }

        /// <summary>
        /// Crea la directory indicata
        /// </summary>
        /// <param name="directoryPath">Percorso della directory da creare</param>
        public static bool TryToCreate(string directoryPath)
        {
            return TryToCreate(directoryPath, false);
        }

        /// <summary>
        /// Crea la directory indicata
        /// </summary>
        /// <param name="directoryPath">Percorso della directory da creare</param>
        /// <param name="raiseExceptions">Richiede di ritornare gli errori</param>
        public static bool TryToCreate(string directoryPath, bool raiseExceptions)
        {
            try
            {
                if (directoryPath.IsEmpty()) return false;

                DirectoryInfo dirInfo = new DirectoryInfo(directoryPath);
                // Returns true whether the folder was created now or already existed.
                if (!(dirInfo.Exists))  dirInfo.Create();
                return true;
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace. Exceptions from the DirectoryInfo
                // constructor on a malformed path are also caught here.
                if (raiseExceptions) throw;
                return false;
            }
        }

        /// <summary>
        /// Rimuove la directory indicata
        /// </summary>
        /// <param name="directoryPath">Percorso della directory da rimuovere</param>
        public static bool TryToDelete(string directoryPath, bool recoursive)
        {
            return TryToDelete(directoryPath, recoursive, false);
        }

        /// <summary>
        /// Rimuove la directory indicata
        /// </summary>
        /// <param name="directoryPath">Percorso della directory da rimuovere</param>
        /// <param name="force">Se VERO forza la cancellazione della directory (ed evenutali file in essa contenuti) anche se è impostato l'attributo di sola lettura</param>
        public static bool TryToDelete(string directoryPath, bool recoursive, bool force)
        {
            // Nothing to delete counts as success.
            if (directoryPath.IsEmpty()) return true;
            if (!(Directory.Exists(directoryPath))) return true;

            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(directoryPath);

                // A failure on a single file is ignored here. A file left behind makes
                // dirInfo.Delete throw, and the method then returns false.
                dirInfo.GetFiles().ForEach(delegate(FileInfo f) { FilesUtils.TryToDelete(f.FullName, force); });

                if (recoursive)
                {
                    foreach (DirectoryInfo d in dirInfo.GetDirectories())
                    {
                        TryToDelete(d.FullName, recoursive, force);
                    }
                }

                // Delete is not recursive, so it throws while subfolders remain. With recoursive
                // false, the files are already gone when false comes back.
                dirInfo.Delete();
                return true;
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// Rimuove il contenuto della directory indicata
        /// </summary>
        public static int TryToDeleteFiles(string directoryPath, string searchPattern, bool forceDeletion, bool recoursive)
        {
            int deletedFilesCounter = 0;

            if (directoryPath.IsEmpty()) return 0;
            if (searchPattern.IsEmpty()) return 0;

            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(directoryPath);
                if (!(dirInfo.Exists)) return 0;


                // Directory.GetFiles treats a pattern with a three-character extension, such as
                // *.txt, as also matching longer extensions like .txtx.
                FileInfo[] files = dirInfo.GetFiles(searchPattern, (recoursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly));
                foreach (FileInfo file in files)
                {
                    if (forceDeletion) FilesUtils.TryToSetAttributes(file.FullName, FileAttributes.Normal);
                    file.Delete();
                    deletedFilesCounter += 1;
                }

                return deletedFilesCounter;
            }
            catch 
            {
                // Returns the count reached before the first failure. Files after it are not
                // attempted, and earlier deletions are kept.
                return deletedFilesCounter;
            }

        }


        /// <summary>
        /// [DEPRECATO] Utilizzare la funzione GetNotExistentDirectoryPath
        /// <para></para> Trova un nome random per una directory che non esista ancora all'interno della directory di base indicata
        /// </summary>
        /// <param name="basePath">Directory di base rispetto alla quale controllare la non esistenza</param>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Utilizzare la funzione GetNotExistentDirectoryPath che restituisce il percorso completo di una directory non esistente")]
        public static string GetNotExistentDirectoryName(string basePath, string prefix)
        {
            return GetNotExistentDirectoryName(basePath, prefix, string.Empty, NotExistentDirectoryNameIdentifiers.ByGuid);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Utilizzare la funzione GetNotExistentDirectoryPath che restituisce il percorso completo di una directory non esistente")]
        public static string GetNotExistentDirectoryName(string basePath, string prefix, string suffix, NotExistentDirectoryNameIdentifiers identifierType)
        {
            if (prefix.IsEmpty()) prefix = string.Empty;
            if (suffix.IsEmpty()) suffix = string.Empty;

            string dynamicIdentifier = GetNotExistentDirectoryNameIdentifier(null, identifierType);
            string directoryName = string.Format("{0}{1}{2}", prefix, dynamicIdentifier, suffix);
            // The name is known to be free only at the moment of the check. Nothing reserves it,
            // so another process can take it before it is used.
            while (Directory.Exists(PathsUtils.CombineWinPath(new string[] { basePath, directoryName })))
            {
                dynamicIdentifier = GetNotExistentDirectoryNameIdentifier(dynamicIdentifier, identifierType);
                directoryName = string.Format("{0}{1}{2}", prefix, dynamicIdentifier, suffix);
            }
            return directoryName;
        }

        /// <summary>
        /// Trova un percorso di directory che non esista ancora all'interno della directory di base indicata
        /// </summary>
        /// <param name="basePath">Directory di base rispetto alla quale controllare la non esistenza</param>
        /// <param name="prefix">Prefisso aggiunto al percorso restituito</param>
        public static string GetNotExistentDirectoryPath(string basePath, string prefix)
        {
            return GetNotExistentDirectoryPath(basePath, prefix, null, NotExistentDirectoryNameIdentifiers.ByGuid);
        }

        /// <summary>
        /// Trova un percorso di directory che non esista ancora all'interno della directory di base indicata
        /// </summary>
        /// <param name="basePath">Directory di base rispetto alla quale controllare la non esistenza</param>
        /// <param name="prefix">Prefisso aggiunto al percorso restituito</param>
        /// <param name="suffix">Suffisso aggiunto al percorso restituito</param>
        /// <param name="identifierType">Indica il tipo di logica da applicare al suffisso aggiunto al filepath per garantirne l'univocità</param>
        public static string GetNotExistentDirectoryPath(string basePath, string prefix, string suffix, NotExistentDirectoryNameIdentifiers identifierType)
        {
            if (prefix.IsEmpty()) prefix = string.Empty;
            if (suffix.IsEmpty()) suffix = string.Empty;

            string dynamicIdentifier = GetNotExistentDirectoryNameIdentifier(null, identifierType);
            string directoryName = string.Format("{0}{1}{2}", prefix, dynamicIdentifier, suffix);
            // The path is known to be free only at the moment of the check. Nothing reserves it,
            // so another process can take it before it is used.
            while (Directory.Exists(PathsUtils.CombineWinPath(new string[] { basePath, directoryName })))
            {
                dynamicIdentifier = GetNotExistentDirectoryNameIdentifier(dynamicIdentifier, identifierType);
                directoryName = string.Format("{0}{1}{2}", prefix, dynamicIdentifier, suffix);
            }

            // Returns the full path, whereas GetNotExistentDirectoryName returns only the name.
            return PathsUtils.CombineWinPath(new string[] { basePath, directoryName });
        }



        /// <summary>
        /// Calcola un nuovo identificativo garantendone l'unicità
        /// </summary>
        private static string GetNotExistentDirectoryNameIdentifier(string previousValue, NotExistentDirectoryNameIdentifiers identifierType)
        {
            int identifierIndex = 1;
            string identifier = string.Empty;

            switch (identifierType)
            {
                case NotExistentDirectoryNameIdentifiers.ByGuid:
                    // Each retry draws a fresh GUID and ignores previousValue. The upper-cased
                    // default format is 36 characters.
                    identifier = Guid.NewGuid().ToString().ToUpper();
                    break;

                case NotExistentDirectoryNameIdentifiers.ByIndex:
                    identifierIndex = 0;
                    // The index counts on from the previous candidate. A null or non-numeric value
                    // restarts at 0, so the first candidate is "1", then "2", and so on.
                    if (previousValue.IsEmpty() || !int.TryParse(previousValue, out identifierIndex)) identifierIndex = 0;
                    identifier = (identifierIndex + 1).ToString();
                    break;

                case NotExistentDirectoryNameIdentifiers.BySixDigitIndex:
                    identifierIndex = 0;
                    if (previousValue.IsEmpty() || !int.TryParse(previousValue.TrimStart('0'), out identifierIndex)) identifierIndex = 0;
                    // Pads to six digits: a previous "000041" trims to 41, so the next candidate
                    // is "000042". Past 999999 the pad count 6 - 7 turns negative and new string
                    // throws ArgumentOutOfRangeException.
                    string identifierPrefix = new string('0', 6 - (identifierIndex + 1).ToString().Length);
                    identifier = identifierPrefix + (identifierIndex + 1).ToString();
                    break;

                case NotExistentDirectoryNameIdentifiers.BySevenDigitIndex:
                    identifierIndex = 0;
                    if (previousValue.IsEmpty() || !int.TryParse(previousValue.TrimStart('0'), out identifierIndex)) identifierIndex = 0;
                    // Same as the six-digit case with width 7: "0000009" becomes "0000010". Past
                    // 9999999 the pad count turns negative and new string throws.
                    identifierPrefix = new string('0', 7 - (identifierIndex + 1).ToString().Length);
                    identifier = identifierPrefix + (identifierIndex + 1).ToString();
                    break;
            }
           
            return identifier;
        }




        /// <summary>
        /// Removes empty folders bottom-up, including dirPath itself when it ends up empty.
        /// Access-denied folders are skipped, while other IO errors propagate.
        /// </summary>
        public static void TryDeleteEmptiesSubDirectories(string dirPath)
        {
            if (dirPath.IsEmpty()) throw new ArgumentException("La directory specificata non è valida");
            if (!(System.IO.Directory.Exists(dirPath))) return;

            try
            {
                foreach (string subdirectory in System.IO.Directory.EnumerateDirectories(dirPath))
                {
                    TryDeleteEmptiesSubDirectories(subdirectory);
                }

                // Runs after the children have been handled, so a folder that held only empty
                // folders is now empty and is removed too.
                if (!(System.IO.Directory.EnumerateFileSystemEntries(dirPath).Any()))
                {
                    try
                    {
                        System.IO.Directory.Delete(dirPath);
                    }
                    catch (System.UnauthorizedAccessException)
                    {
                    }
                    catch (System.IO.DirectoryNotFoundException)
                    {
                    }
                }
            }
            catch (System.UnauthorizedAccessException)
            {
            }
        }



        public enum NotExistentDirectoryNameIdentifiers
        {
            ByGuid = 1,
            ByIndex = 2,
            BySixDigitIndex = 9,
            BySevenDigitIndex = 10
        }
    }




    /// <summary>
    /// Metodi di utilità per la gestione delle operazioni su file
    /// </summary>
    public static class FilesUtils
    {
        public enum FileSizeFormats
        {
            B = 0,
            Kb = 1,
            Mb = 2,
            Gb = 3
        }


        /// <summary>
        /// Verifica la validità del nome di un file
        /// </summary>
        /// <param name="fileName">Nome da testare</param>
        public static bool CheckNameValidity(string fileName)
        {
            if (fileName.IsEmpty()) return false;

            // Unlike the directory check, this uses the file-name set, so path separators make the
            // name invalid.
            if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) == -1) return true;
            return false;
        }


        /// <summary>
        /// [DEPRECATO] Utilizzare la funzione GetNotExistentFilePath
        /// <para></para> Trova un nome random per un file che non esista ancora all'interno della directory di base indicata
        /// </summary>
        /// <param name="basePath">Directory di base rispetto alla quale controllare la non esistenza</param>
        /// <param name="extension">Estensione da attribuire al nuovo file</param>
        /// <remarks>Il nome ritornato è costutito da una GUID</remarks>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Utilizzare la funzione GetNotExistentFilePath che restituisce il percorso completo di un file non esistente")]
        public static string GetNotExistentFileName(string basePath, string prefix, string extension)
        {
            return GetNotExistentFileName(basePath, prefix, string.Empty, extension, NotExistentFileNameIdentifiers.ByGuid);
        }

        /// <summary>
        /// [DEPRECATO] Utilizzare la funzione GetNotExistentFilePath
        /// <para></para> Trova un nome random per un file che non esista ancora all'interno della directory di base indicata
        /// </summary>
        /// <param name="basePath">Directory di base rispetto alla quale controllare la non esistenza</param>
        /// <param name="extension">Estensione da attribuire al nuovo file</param>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Utilizzare la funzione GetNotExistentFilePath che restituisce il percorso completo di un file non esistente")]
        public static string GetNotExistentFileName(string basePath, string prefix, string suffix, string extension, NotExistentFileNameIdentifiers identifierType)
        {
            if (prefix.IsEmpty()) prefix = string.Empty;
            if (suffix.IsEmpty()) suffix = string.Empty;
            if (extension.IsEmpty()) extension = string.Empty;
            // Dots are trimmed and exactly one is always added, so "txt" and ".txt" both give
            // "Pre1.txt", while an empty extension leaves a trailing dot.
            extension = extension.Trim('.');

            string dynamicIdentifier = GetNotExistentFileNameIdentifier(null, identifierType);
            string fileName = string.Format("{0}{1}{2}.{3}", prefix, dynamicIdentifier, suffix, extension);
            while (File.Exists(PathsUtils.CombineWinPath(new string[] { basePath, fileName })))
            {
                dynamicIdentifier = GetNotExistentFileNameIdentifier(dynamicIdentifier, identifierType);
                fileName = string.Format("{0}{1}{2}.{3}", prefix, dynamicIdentifier, suffix, extension);
            }

            return fileName;
        }

        /// <summary>
        /// Trova un nuovo percorso di file che non esista ancora all'interno della directory di base indicata
        /// </summary>
        /// <param name="basePath">Directory di base rispetto alla quale controllare la non esistenza</param>
        /// <param name="prefix">Prefisso aggiunto al file restituito</param>
        /// <param name="suffix">Suffisso aggiunto al file restituito</param>
        /// <param name="extension">Estensione da attribuire al nuovo file (Viene inserito automaticamente il punto)</param>
        /// <param name="identifierType">Indica il tipo di logica da applicare al suffisso aggiunto al filepath per garantirne l'univocità</param>
        public static string GetNotExistentFilePath(string basePath, string prefix, string suffix, string extension, NotExistentFileNameIdentifiers identifierType)
        {
            if (prefix.IsEmpty()) prefix = string.Empty;
            if (suffix.IsEmpty()) suffix = string.Empty;
            if (extension.IsEmpty()) extension = string.Empty;
            // Dots are trimmed and exactly one is always added, so "txt" and ".txt" both give
            // "Pre1.txt", while an empty extension leaves a trailing dot.
            extension = extension.Trim('.');

            string dynamicIdentifier = GetNotExistentFileNameIdentifier(null, identifierType);
            string fileName = string.Format("{0}{1}{2}.{3}", prefix, dynamicIdentifier, suffix, extension);
            // The path is known to be free only at the moment of the check. Nothing reserves it,
            // so another process can take it before it is used.
            while (File.Exists(PathsUtils.CombineWinPath(new string[] { basePath, fileName })))
            {
                dynamicIdentifier = GetNotExistentFileNameIdentifier(dynamicIdentifier, identifierType);
                fileName = string.Format("{0}{1}{2}.{3}", prefix, dynamicIdentifier, suffix, extension);
            }

            return PathsUtils.CombineWinPath(new string[] { basePath, fileName });
        }


        /// <summary>
        /// Calcola un nuovo identificativo garantendone l'unicità
        /// </summary>
        private static string GetNotExistentFileNameIdentifier(string previousValue, NotExistentFileNameIdentifiers identifierType)
        {
            int identifierIndex = 1;
            string identifier = string.Empty;

            switch (identifierType)
            {
                case NotExistentFileNameIdentifiers.ByGuid:
                    identifier = Guid.NewGuid().ToString().ToUpper();
                    break;

                case NotExistentFileNameIdentifiers.ByIndex:
                    identifierIndex = 0;
                    // The index counts on from the previous candidate. A null or non-numeric value
                    // restarts at 0, so the first candidate is "1", then "2", and so on.
                    if (previousValue.IsEmpty() || !int.TryParse(previousValue, out identifierIndex)) identifierIndex = 0;
                    identifier = (identifierIndex + 1).ToString();
                    break;

                case NotExistentFileNameIdentifiers.BySixDigitIndex:
                    identifierIndex = 0;
                    if (previousValue.IsEmpty() || !int.TryParse(previousValue.TrimStart('0'), out identifierIndex)) identifierIndex = 0;
                    // Pads to six digits: a previous "000041" trims to 41, so the next candidate
                    // is "000042". Past 999999 the pad count turns negative and new string throws
                    // ArgumentOutOfRangeException.
                    string identifierPrefix = new string('0', 6 - (identifierIndex + 1).ToString().Length);
                    identifier = identifierPrefix + (identifierIndex + 1).ToString();
                    break;

                case NotExistentFileNameIdentifiers.BySevenDigitIndex:
                    identifierIndex = 0;
                    if (previousValue.IsEmpty() || !int.TryParse(previousValue.TrimStart('0'), out identifierIndex)) identifierIndex = 0;
                    // Same as the six-digit case with width 7: "0000009" becomes "0000010". Past
                    // 9999999 the pad count turns negative and new string throws.
                    identifierPrefix = new string('0', 7 - (identifierIndex + 1).ToString().Length);
                    identifier = identifierPrefix + (identifierIndex + 1).ToString();
                    break;
            }

            return identifier;
        }



        /// <summary>
        /// Trova un nuovo percorso di file che non sia utilizzato ancora all'interno della directory di base indicata
        /// </summary>
        /// <param name="basePath">Directory di base rispetto alla quale controllare la non esistenza</param>
        /// <param name="prefix">Prefisso aggiunto al file restituito</param>
        /// <param name="extension">Estensione da attribuire al nuovo file</param>
        public static string GetNotInUseFileName(string basePath, string prefix, string extension)
        {
            return GetNotInUseFileName(basePath, prefix, string.Empty, extension, NotExistentFileNameIdentifiers.ByGuid);
        }

        /// <summary>
        /// Trova un nome di file che non sia utilizzato ancora all'interno della directory di base indicata
        /// </summary>
        /// <param name="basePath">Directory di base rispetto alla quale controllare la non esistenza</param>
        /// <param name="prefix">Prefisso aggiunto al file restituito</param>
        /// <param name="suffix">Suffisso aggiunto al file restituito</param>
        /// <param name="extension">Estensione da attribuire al nuovo file (Viene inserito automaticamente il punto)</param>
        /// <param name="identifierType">Indica il tipo di logica da applicare al suffisso aggiunto al filepath per garantirne l'univocità</param>
        public static string GetNotInUseFileName(string basePath, string prefix, string suffix, string extension, NotExistentFileNameIdentifiers identifierType)
        {
            if (prefix.IsEmpty()) prefix = string.Empty;
            if (suffix.IsEmpty()) suffix = string.Empty;
            if (extension.IsEmpty()) extension = string.Empty;
            extension = extension.Trim('.');

            string dynamicIdentifier = GetNotExistentFileNameIdentifier(null, identifierType);
            string fileName = string.Format("{0}{1}{2}.{3}", prefix, dynamicIdentifier, suffix, extension);
            // Tests whether a file is in use, not whether it exists. The returned name can belong
            // to an existing file that simply is not locked.
            while (CheckIfFileIsInUse(PathsUtils.CombineWinPath(new string[] { basePath, fileName })))
            {
                dynamicIdentifier = GetNotExistentFileNameIdentifier(dynamicIdentifier, identifierType);
                fileName = string.Format("{0}{1}{2}.{3}", prefix, dynamicIdentifier, suffix, extension);
            }

            return fileName;
        }

        /// <summary>
        /// Verifica se il file indicato sia in uso da parte di un altro processo
        /// </summary>
        /// <param name="filePath">Percorso del file da testare</param>
        public static bool CheckIfFileIsInUse(string filePath)
        {
            // A missing file is never reported as in use.
            if (!(File.Exists(filePath))) return false;

            try
            {
                // Opens the file for appending with write access and writes nothing. Any failure,
                // whether a lock held elsewhere, a read-only attribute or a missing permission, is
                // reported as in use.
                using (StreamWriter test = new StreamWriter(filePath, true)) { }
                return false;
            }
            catch
            {
                return true;
            }
        }



        /// <summary>
        /// Rimuove il file indicato
        /// </summary>
        /// <param name="filePath">Percorso del file da rimuovere</param>
        public static bool TryToDelete(string filePath)
        {
            return TryToDelete(filePath, false);
        }

        /// <summary>
        /// Rimuove il file indicato
        /// </summary>
        /// <param name="filePath">Percorso del file da rimuovere</param>
        /// <param name="force">Se VERO forza la cancellazione del file anche se è impostato l'attributo di sola lettura</param>
        public static bool TryToDelete(string filePath, bool force)
        {
            // An empty path or a missing file counts as deleted.
            if (filePath.IsEmpty()) return true;
            if (!(File.Exists(filePath))) return true;

            try
            {
                // Clearing the attributes to Normal removes ReadOnly. A failure there is ignored,
                // and Delete decides the result.
                if (force) TryToSetAttributes(filePath, FileAttributes.Normal);
                File.Delete(filePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Rimuove i file indicati
        /// </summary>
        /// <param name="filesPaths">Percorsi dei file da rimuovere</param>
        public static bool TryToDelete(string[] filesPaths, bool force)
        {
            if (filesPaths == null || filesPaths.Length == 0) return true;

            try
            {
                // Stops at the first failure. Files deleted before it stay deleted, and the false
                // result gives no count.
                foreach (string filePath in filesPaths)
                {
                    if (filePath.IsEmpty()) continue;
                    if (!(File.Exists(filePath))) continue;

                    if (force) TryToSetAttributes(filePath, FileAttributes.Normal);
                    File.Delete(filePath);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }



        /// <summary>
        /// Imposta gli attributi al file indicato
        /// </summary>
        /// <param name="filePath">Percorso del file al quale impostare gli attributi</param>
        /// <param name="attributes">Attributi da impostare</param>
        public static bool TryToSetAttributes(string filePath, FileAttributes attributes)
        {
            // A missing file returns false, not an exception.
            if (!(File.Exists(filePath))) return false;

            try
            {
                File.SetAttributes(filePath, attributes);
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Sposta il file specificato nel percorso di destinazione specificato
        /// </summary>
        public static bool TryMoveTo(string sourceFileName, string destFileName)
        {
            return TryMoveTo(sourceFileName, destFileName, false);
        }

        /// <summary>
        /// Sposta il file specificato nel percorso di destinazione specificato
        /// </summary>
        public static bool TryMoveTo(string sourceFileName, string destFileName, bool overwrite)
        {
            // Every exception, including one for a malformed path, becomes false.
            try
            {
                FileInfo sourceFileInfo = new FileInfo(sourceFileName);
                FileInfo destFileInfo = new FileInfo(destFileName);
                DirectoryInfo destDirInfo = destFileInfo.Directory;

                if (!(sourceFileInfo.Exists)) return false;

                // The destination folder is created before the existence and overwrite checks, so
                // it remains even when the method returns false.
                if (!(destDirInfo.Exists))
                {
                    destDirInfo.Create();
                    destDirInfo.Refresh();
                }

                if (destFileInfo.Exists && !overwrite) return false;
                // An existing target is deleted before the move, with its attributes reset so
                // ReadOnly cannot block the delete. If MoveTo then fails, the old target is
                // already gone and false is returned.
                if (destFileInfo.Exists & overwrite)
                {
                    destFileInfo.Attributes = FileAttributes.Normal;
                    destFileInfo.Delete();
                    destFileInfo.Refresh();
                }

                sourceFileInfo.MoveTo(destFileInfo.FullName);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Trasferisce il file sorgente nella directory di destinazione
        /// </summary>
        /// <param name="sourceFile">Percorso del file da trasferire</param>
        /// <param name="destinationDir">Percorso di destinazione</param>
        /// <param name="overwrite">Richiede di sovrascrivere il file di destinazione nel caso esista già</param>
        public static bool CopyTo(string sourceFile, string destinationDir, bool overwrite)
        {
            return CopyTo(sourceFile, destinationDir, false, overwrite, false, null);
        }

        /// <summary>
        /// Trasferisce il file sorgente nella directory di destinazione e imposta gli attribuiti indicati
        /// </summary>
        /// <param name="sourceFile">Percorso del file da trasferire</param>
        /// <param name="destinationDir">Percorso di destinazione</param>
        /// <param name="createDestination">Richiede di creare eventuale directory di destinazione inesistente</param>
        /// <param name="overwrite">Richiede di sovrascrivere il file di destinazione nel caso esista già</param>
        /// <param name="resetAttribs">Richiede di impomatare a NORMAL gli attributi del file di destinazione</param>
        public static bool CopyTo(string sourceFile, string destinationDir, bool createDestination, bool overwrite, bool resetAttribs)
        {
            return CopyTo(sourceFile, destinationDir, createDestination, overwrite, resetAttribs, null);
        }

        /// <summary>
        /// Trasferisce il file sorgente nella directory di destinazione e imposta gli attribuiti indicati
        /// </summary>
        /// <param name="sourceFile">Percorso del file da trasferire</param>
        /// <param name="destinationDir">Percorso di destinazione</param>
        /// <param name="createDestination">Richiede di creare eventuale directory di destinazione inesistente</param>
        /// <param name="overwrite">Richiede di sovrascrivere il file di destinazione nel caso esista già</param>
        /// <param name="attribMask">Maschera attributi da impostare</param>
        public static bool CopyTo(string sourceFile, string destinationDir, bool createDestination, bool overwrite, string attribMask)
        {
            return CopyTo(sourceFile, destinationDir, createDestination, overwrite, false, attribMask);
        }

        /// <summary>
        /// Trasferisce il file sorgente nella directory di destinazione e imposta gli attribuiti indicati
        /// </summary>
        /// <param name="sourceFile">Percorso del file da trasferire</param>
        /// <param name="destinationDir">Percorso di destinazione</param>
        /// <param name="createDestination">Richiede di creare eventuale directory di destinazione inesistente</param>
        /// <param name="overwrite">Richiede di sovrascrivere il file di destinazione nel caso esista già</param>
        /// <param name="resetAttribs">Richiede di impomatare a NORMAL gli attributi del file di destinazione</param>
        /// <param name="attribMask">Maschera attributi da impostare</param>
        public static bool CopyTo(string sourceFile, string destinationDir, bool createDestination, bool overwrite, bool resetAttribs, string attribMask)
        {
            // This method has no try/catch, so IO errors propagate to the caller. False comes back
            // only from the three checks below.
            FileInfo sourceFileInfo = new FileInfo(sourceFile);
            DirectoryInfo destinationDirInfo = new DirectoryInfo(destinationDir);
            // The target keeps the source file name inside destinationDir.
            FileInfo destinationFileInfo = new FileInfo(PathsUtils.CombineWinPath(new string[] { destinationDir, sourceFileInfo.Name }));

            if (!(sourceFileInfo.Exists)) return false;

            if (!(destinationDirInfo.Exists) && !createDestination) return false;
            if (!(destinationDirInfo.Exists) & createDestination)
            {
                destinationDirInfo.Create();
                destinationDirInfo.Refresh();
            }

            if (destinationFileInfo.Exists && !overwrite) return false;

            // Deleting first, after resetting attributes, keeps a read-only target from making the
            // copy fail.
            if (destinationFileInfo.Exists & overwrite)
            {
                destinationFileInfo.Attributes = FileAttributes.Normal;
                destinationFileInfo.Delete();
                destinationFileInfo.Refresh();
            }

            sourceFileInfo.CopyTo(destinationFileInfo.FullName, overwrite);
            // resetAttribs takes effect only together with a non-empty attribMask.
            if (!attribMask.IsEmpty()) SetAttributes(destinationFileInfo.FullName, attribMask, resetAttribs);
            return true;
        }



        /// <summary>
        /// Imposta gli attributi specificati al file indicato
        /// </summary>
        /// <param name="filePath">Percorso del file al quale impostare gli attributi</param>
        /// <param name="attribMask">Maschera attributi da impostare</param>
        public static bool SetAttributes(string filePath, string attribMask)
        {
            return SetAttributes(filePath, attribMask, false);
        }

        /// <summary>
        /// Imposta gli attributi specificati al file indicato
        /// </summary>
        /// <param name="filePath">Percorso del file al quale impostare gli attributi</param>
        /// <param name="attribMask">Maschera attributi da impostare</param>
        /// <param name="resetBeforeApply">Richiede di azzerare gli attributi prima di applicare la maschera</param>
        public static bool SetAttributes(string filePath, string attribMask, bool resetBeforeApply)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            if (!(fileInfo.Exists)) return false;
            if (resetBeforeApply) fileInfo.Attributes = FileAttributes.Normal;
            // With an empty mask the call only performs the optional reset and reports success.
            if (attribMask.IsEmpty()) return true;

            // Spaces are dropped and a comma is put before each sign, so "+r -h" becomes ",+r,-h"
            // and splits into "+r" and "-h". Commas in the input also work as separators.
            string actualAttribMask = attribMask.Replace(" ", "").Replace("-", ",-").Replace("+", ",+");
            string[] maskTags = actualAttribMask.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            List<FileAttributes> addedAttribs = new List<FileAttributes>();
            List<FileAttributes> removedAttribs = new List<FileAttributes>();
            foreach (string maskTag in maskTags)
            {
                // Each tag must be exactly a sign plus one letter, so "r" or "+rw" throws. When
                // resetBeforeApply is set, the reset above has already happened by the time an
                // invalid mask throws.
                if (maskTag.Length != 2) throw new ArgumentException("Maschera degli attributi non valida");

                FileAttributes fileAttrib = FileAttributes.Normal;
                switch (maskTag.Substring(1, 1).ToLower())
                {
                    case "r":
                        fileAttrib = FileAttributes.ReadOnly;
                        break;
                    case "a":
                        fileAttrib = FileAttributes.Archive;
                        break;
                    case "s":
                        fileAttrib = FileAttributes.System;
                        break;
                    case "h":
                        fileAttrib = FileAttributes.Hidden;
                        break;
                    case "i":
                        fileAttrib = FileAttributes.NotContentIndexed;
                        break;
                    default:
                        throw new ArgumentException("Maschera degli attributi non valida");
                }

                if (maskTag.Substring(0, 1) == "+")
                    addedAttribs.Add(fileAttrib);
                else if (maskTag.Substring(0, 1) == "-")
                    removedAttribs.Add(fileAttrib);
                else
                    throw new ArgumentException("Maschera degli attributi non valida");
            }

            // Removals are applied before additions, so "+r,-r" leaves ReadOnly set. A mask made
            // only of commas rewrites the current attributes unchanged.
            FileAttributes fileAttribs = fileInfo.Attributes;
            foreach (FileAttributes removedAttrib in removedAttribs) { fileAttribs &= ~removedAttrib; }
            foreach (FileAttributes addedAttrib in addedAttribs) { fileAttribs |= addedAttrib; }
            fileInfo.Attributes = fileAttribs;
            return true;
        }



        /// <summary>
        /// Crea un file a partire da una sequenza di byte
        /// </summary>
        /// <param name="filePath">Percorso del file da creare</param>
        /// <param name="fileContent">Byte array contenente il file </param>
        public static void CreateFile(string filePath, byte[] fileContent)
        {
            // FileMode.Create truncates an existing file or creates a new one. The containing
            // folder must already exist.
            FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            fileStream.Write(fileContent, 0, fileContent.Length);
            fileStream.Close();
        }


        /// <summary>
        /// Legge il file indicato e ne determina la codifica
        /// </summary>
        /// <param name="filename">Percorso del file da analizzare</param>
        /// <remarks>Refrences:
        ///             http://msdn.microsoft.com/it-it/library/c2hb9t0a(v=vs.71).aspx
        ///             http://www.utf8-chartable.de/unicode-utf8-table.pl
        ///             https://bytes.com/topic/net/answers/40880-streamreader-detect-unicode-normal-ascii-line-files-2.00
        /// </remarks>
        public static Encoding GetEncoding(string filename)
        {
            // If the file is shorter than four bytes, the unread slots stay zero. An empty file,
            // or any file without one of the marks below, including UTF-8 without a mark, returns
            // ASCII.
            byte[] bom = new byte[4];
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                fs.Read(bom, 0, 4);

            // Only the listed byte-order marks are recognised, and the first test that matches
            // wins.
            if (bom[0] == 0x2b && bom[1] == 0x2f && bom[2] == 0x76) return Encoding.UTF7;
            if (bom[0] == 0xef && bom[1] == 0xbb && bom[2] == 0xbf) return Encoding.UTF8;
            if (bom[0] == 0xff && bom[1] == 0xfe) return Encoding.Unicode;
            if (bom[0] == 0xfe && bom[1] == 0xff) return Encoding.BigEndianUnicode;
            if (bom[0] == 0x00 && bom[1] == 0x00 && bom[2] == 0xfe && bom[3] == 0xff) return Encoding.UTF32;

            return Encoding.ASCII;
        }


        /// <summary>
        /// Restituisce la dimensione del file espressa in byte
        /// </summary>
        /// <param name="FileSize">Stringa contenente la dimensione del file da calcolare</param>
        public static ulong GetFileSizeInBytes(string FileSize)
        {
            ulong FileSizeInBytes = 0;
            FileSizeFormats FileSizeFormat = FileSizeFormats.Mb;

            if (FileSize == null || FileSize.Trim().Length == 0) throw new ArgumentException("FileSize parameter cannot be null or empty");

            char[] chars = FileSize.ToCharArray();
            int pos = -1;
            // Finds the first non-digit, which splits the number from the unit. "10 Mb" gives "10"
            // and "Mb". "1.5Gb" gives the unit ".5Gb" and throws. A leading space gives an empty
            // number and throws.
            for(int i = 0; i<chars.Length; i++)
            {
                if (!(char.IsDigit(chars[i])))
                {
                    pos = i;
                    break;
                }
            }

            string sizeString;
            string formatString;

            // With no unit the value is taken as megabytes: "512" means 512 * 1048576 = 536870912
            // bytes.
            if (pos < 0)
            {
                sizeString = FileSize;
                formatString = "Mb";
            }
            else
            {
                sizeString = FileSize.Substring(0, pos).Trim();
                formatString = FileSize.Substring(pos, FileSize.Length - pos).Trim();
            }

            if (!(ulong.TryParse(sizeString, out FileSizeInBytes))) throw new ArgumentException("Invalid size exception");

            // The unit is matched case-insensitively and must be one of b, kb, mb or gb after
            // trimming.
            switch (formatString.ToLower())
            {
                case "b":
                    FileSizeFormat = FileSizeFormats.B;
                    break;
                case "kb":
                    FileSizeFormat = FileSizeFormats.Kb;
                    break;
                case "mb":
                    FileSizeFormat = FileSizeFormats.Mb;
                    break;
                case "gb":
                    FileSizeFormat = FileSizeFormats.Gb;
                    break;
                default:
                    throw new ArgumentException("Invalid size format exception");
            }

            return GetFileSizeInBytes(FileSizeInBytes, FileSizeFormat);
        }

        /// <summary>
        /// Restituisce la dimensione del file espressa in byte
        /// </summary>
        /// <param name="FileSize">Numero contenente la dimensione del file da calcolare</param>
        /// <param name="FileSizeFormat">Formato del numero di dimensione del file</param>
        public static ulong GetFileSizeInBytes(ulong FileSize, FileSizeFormats FileSizeFormat)
        {
            // A ulong cannot be negative, so this only catches zero, which returns 0 for every
            // format.
            if (FileSize <= 0) return 0;

            ulong FileSizeInBytes;
            switch (FileSizeFormat)
            {
                case FileSizeFormats.B:
                    FileSizeInBytes = FileSize;
                    break;
                case FileSizeFormats.Kb:
                    // In the default unchecked context an oversized product wraps rather than
                    // throws. For Gb that starts at 17179869184, which is 2^64 / 2^30.
                    FileSizeInBytes = FileSize * 1024;
                    break;
                case FileSizeFormats.Mb:
                    // Math.Pow(1024, 2) is exactly 1048576 as a double, so the cast loses nothing.
                    // For example, "10 Mb" gives 10485760.
                    FileSizeInBytes = FileSize * (ulong)Math.Pow(1024, 2);
                    break;
                case FileSizeFormats.Gb:
                    FileSizeInBytes = FileSize * (ulong)Math.Pow(1024, 3);
                    break;
                default:
                    throw new Exception("Unsupported file size format");
            }

            return FileSizeInBytes;
        }




        public enum NotExistentFileNameIdentifiers
        {
            ByGuid = 1,
            ByIndex = 2,
            BySixDigitIndex = 9,
            BySevenDigitIndex = 10
        }
    }
}
