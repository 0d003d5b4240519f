/*
 * Assembles the seed rows of NS_WMIProperties as 673 insert statements grouped by WMIClassID:
 * class 0 holds a single row, and classes 1 to 21 follow in turn. Each row adds exactly one entry,
 * and IDs start at 0 with no gaps, so the list position of every statement equals its ID. Rows
 * without a registry fallback are plain string literals. A row with a fallback passes its template
 * and its key path to FormatSQL, and the result of that call is what gets added. The statements
 * are only built here and never run.
 */
using System.Collections;

namespace solvoDor.Service.iQNetScan
{
    /// <summary>
    /// Holds the seed rows for the NS_WMIProperties table. Every row is written as one finished SQL
    /// insert string, so callers run the statements without building any SQL of their own.
    /// </summary>
    partial class BulkData
    {
        /// <summary>
        /// Builds a new list on every call, so callers may change the result without affecting
        /// later calls. The list holds only strings, one insert per property, in ID order from 0 to
        /// 672 with no gaps. Properties are grouped by ascending WMIClassID from 0 to 21. A new row
        /// must take the next free ID, or a caller that runs the list in order may hit a clash on
        /// ID.
        /// </summary>
        internal ArrayList DefaultWmi()
        {
            // Insertion order is the order callers receive the statements. Keep each class's rows
            // together and the IDs ascending.
            ArrayList i = new ArrayList();

            // Every statement names the same eight columns in the same order. IsDefault and
            // AlwaysGet hold 'Y' or 'N' only. RegKey and RegValue are either both null or both
            // set. Hash is a 32-character uppercase hex string, and the value is different on
            // every row.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (0, 0, 'Failure', 'N', 'N', null, null, '26BD5CC4FC636D4FBB60AAD26AFE5299')");

            // Class 1 runs from ID 1 to ID 27. Rows with no registry fallback pass null for both
            // RegKey and RegValue and go straight into the list.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (1, 1, 'BiosCharacteristics', 'N', 'N', null, null, '87D46FE8E53C4C716477EAA5BB63BC18')");

            // Rows with a registry fallback go through FormatSQL instead of plain concatenation.
            // The path is passed as argument {0}, and the value name is written in place as a
            // quoted literal. The {0} placeholder has no quotes around it in the template. So the
            // formatted argument must arrive as a complete SQL value, or the statement breaks.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (2, 1, 'BIOSVersion', 'N', 'N', {0}, 'SystemBiosVersion', '730CC7CAFD9F2B26FD02BE4B1A107C67')", new object[] { @"HARDWARE\DESCRIPTION\System\" }));

            // Lands at list index 3, matching its ID. BuildNumber returns in class 9 as ID 258,
            // where it reads a registry value.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (3, 1, 'BuildNumber', 'N', 'N', null, null, '631741BCDB04129E3E77B5BFA7B98832')");

            // Caption has both flags 'N' in class 1. The same property name recurs in every class
            // from 1 to 19, and each time its class tells the rows apart.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (4, 1, 'Caption', 'N', 'N', null, null, '0AD324F0CE0AC61C00D16FB94A7CB14B')");

            // CodeSet also appears in class 9 as ID 261, again with both flags 'N' and no registry
            // fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (5, 1, 'CodeSet', 'N', 'N', null, null, 'D18BDAAF3DA30DB634FC50E13C70AE63')");

            // The sixth of class 1's 27 rows. CurrentLanguage returns in class 12 as ID 385 with
            // the same 'N','N' flags.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (6, 1, 'CurrentLanguage', 'N', 'N', null, null, '4CBC6BA4A693F8E2D2E128396F741F51')");

            // Description in class 1 is neither default nor always gathered, whereas the
            // Description rows of classes 2, 3 and 5 are shown by default.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (7, 1, 'Description', 'N', 'N', null, null, '227DE6509217C9D82C50157859226674')");

            // IdentificationCode occurs only in class 1. With both flags 'N' it is neither shown
            // by default nor forced into collection.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (8, 1, 'IdentificationCode', 'N', 'N', null, null, 'B09AD6F26BC33F9109B3DD516ECEB0A5')");

            // Sorted before InstallDate because class 1 keeps its Property names in
            // case-insensitive alphabetical order, and "installa" precedes "installd".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (9, 1, 'InstallableLanguages', 'N', 'N', null, null, '2AD56460CA9B69941E2E8ADB2C5381CB')");

            // Uses the same path as ID 2 but reads a different value name. Several properties of
            // one class can share a key and still differ by RegValue.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (10, 1, 'InstallDate', 'N', 'N', {0}, 'SystemBiosDate', 'CC0867401E60B945DB0AF097B18B14CE')", new object[] { @"HARDWARE\DESCRIPTION\System\" }));

            // LanguageEdition appears only in class 1. Like most rows of the class, it passes null
            // for both RegKey and RegValue.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (11, 1, 'LanguageEdition', 'N', 'N', null, null, '4EC017B29AA8589BFC662ADD5A82C167')");

            // The twelfth of class 1's 27 rows. A plain literal like this is added exactly as
            // written, with no formatting step that could change it.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (12, 1, 'ListOfLanguages', 'N', 'N', null, null, '35901FED8E0A86A98CB5CE6C7251CFFB')");

            // The first row of class 1 that is shown by default. Manufacturer is also a default
            // row in classes 2, 3, 9, 10, 11 and 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (13, 1, 'Manufacturer', 'Y', 'N', null, null, '18E5A5E8F59EF31A69A1A89D32F868CA')");

            // Name is both shown by default and always gathered, and it also carries a registry
            // fallback. Rows marked 'Y','Y' are the ones marked to be collected whatever the
            // per-property choice is.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (14, 1, 'Name', 'Y', 'Y', {0}, 'Identifier', '14AEAD04B662373689BB67760A69720E')", new object[] { @"HARDWARE\DESCRIPTION\System\" }));

            // OtherTargetOS exists only in class 1. Its null fallback columns are why the row is
            // added without a FormatSQL call.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (15, 1, 'OtherTargetOS', 'N', 'N', null, null, '41C3EFF0A4032284DC11777A03841485')");

            // PrimaryBIOS sorts after OtherTargetOS when case is ignored, which keeps ID 16 in its
            // alphabetical place within the class.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (16, 1, 'PrimaryBIOS', 'N', 'N', null, null, '0BCBCC56E463B172BC2FB6EDC29BF2A3')");

            // ReleaseDate is shown by default but not always gathered. Class 1 has five default
            // rows in all: IDs 13, 14, 17, 18 and 27.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (17, 1, 'ReleaseDate', 'Y', 'N', null, null, 'A733E5EC6FACFBBF40090BFCC7F168D6')");

            // SerialNumber is always gathered but has no registry fallback. AlwaysGet does not
            // depend on a fallback location existing.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (18, 1, 'SerialNumber', 'Y', 'Y', null, null, '067A15753EF80632BCD25C3463D5BC7E')");

            // Reads the same registry value, SystemBiosVersion, as IDs 2 and 27. More than one
            // property may map onto one registry value.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (19, 1, 'SMBIOSBIOSVersion', 'N', 'N', {0}, 'SystemBiosVersion', 'F99FD0A5D321F6A71B73D47EA4B3215E')", new object[] { @"HARDWARE\DESCRIPTION\System\" }));

            // Unlike SMBIOSBIOSVersion just before it, the major and minor version rows have no
            // registry fallback and stay plain literals.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (20, 1, 'SMBIOSMajorVersion', 'N', 'N', null, null, 'EE04AA0BAE6E617CD0E22DA9621518C2')");

            // List index 21. The three SMBIOS rows from ID 20 to ID 22 all pass null for both
            // RegKey and RegValue.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (21, 1, 'SMBIOSMinorVersion', 'N', 'N', null, null, '1DCEE2765A054B7C2E02AA34E482C54C')");

            // SMBIOSPresent closes the SMBIOS run. SoftwareElementID comes next because "sm" sorts
            // before "so" when case is ignored.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (22, 1, 'SMBIOSPresent', 'N', 'N', null, null, 'BC00DB2CE6A3AF69099064E07D68BC27')");

            // SoftwareElementID reappears in class 8 as ID 253, with the same 'N','N' flags and
            // likewise no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (23, 1, 'SoftwareElementID', 'N', 'N', null, null, '2A5E8D90D10502B82B994749E9069C97')");

            // SoftwareElementState also repeats in class 8, as ID 254, directly after
            // SoftwareElementID, just as it does here.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (24, 1, 'SoftwareElementState', 'N', 'N', null, null, 'C8A724ACAA3AF8AD94E2C7A15A32609C')");

            // Status has both flags 'N' here and in every other class where the name appears,
            // sixteen classes in all.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (25, 1, 'Status', 'N', 'N', null, null, 'C7A8752284C91AD4E955F01AC8EBC30A')");

            // TargetOperatingSystem returns in class 8 as ID 255 with the same flags. The Version
            // row after it ends class 1 at ID 27.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (26, 1, 'TargetOperatingSystem', 'N', 'N', null, null, '55BA65C0DFD80DBC93100CB3319F9EF0')");

            // Version is shown by default and reuses the SystemBiosVersion fallback. Changing that
            // value name here does not change IDs 2 or 19.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (27, 1, 'Version', 'Y', 'N', {0}, 'SystemBiosVersion', '45C62D8C94EF352199B552516955377C')", new object[] { @"HARDWARE\DESCRIPTION\System\" }));

            // Class 2 starts here at ID 28. Property names such as Caption, Description and Status
            // repeat across classes. A property is identified by the pair of WMIClassID and
            // Property, never by Property alone.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (28, 2, 'AccessMask', 'N', 'N', null, null, 'F0517681E5807C0B4D1B08479BA9DCAC')");

            // The second of class 2's 34 rows, which run from ID 28 to ID 61. Archive appears in
            // no other class.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (29, 2, 'Archive', 'N', 'N', null, null, 'ECA599F4352EAFBA0D4AF61C0268E726')");

            // Caption in class 2 keeps both flags 'N', as it does in class 1 at ID 4. It stays a
            // plain literal with no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (30, 2, 'Caption', 'N', 'N', null, null, 'E922CBF8FD210FAA11D8DC649027510A')");

            // Compressed also appears in class 6 as ID 149, again with both flags 'N' and null
            // fallback columns.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (31, 2, 'Compressed', 'N', 'N', null, null, 'F5BE1BECD808FC17CD99D555323525A2')");

            // CompressionMethod sorts after Compressed and before CreationClassName, which keeps
            // class 2 in case-insensitive alphabetical order.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (32, 2, 'CompressionMethod', 'N', 'N', null, null, '9A9F5E28F831BF02141EB6E40A3364D7')");

            // CreationClassName recurs in classes 3, 6, 9, 10, 11, 12, 13, 14, 16 and 19, and it
            // is 'N','N' in every one of them.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (33, 2, 'CreationClassName', 'N', 'N', null, null, '714D4380F96A52047A1F9FDDCC606334')");

            // CreationDate is 'N','N' here. The same name in class 13, ID 460, is shown by
            // default.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (34, 2, 'CreationDate', 'N', 'N', null, null, '8F8E8A6B9F5060F0D5ED3A1F0D66F9C7')");

            // CSCreationClassName follows CreationDate because the ordering ignores case and "cs"
            // sorts after "cr".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (35, 2, 'CSCreationClassName', 'N', 'N', null, null, '7499AF8FA7B60C20EAE194FE4E908964')");

            // CSName appears again in classes 9, 13 and 15, each time with both flags 'N' and no
            // registry fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (36, 2, 'CSName', 'N', 'N', null, null, 'A60E12027A4FEA721D87CE090675CF80')");

            // The first default row of class 2. The six default rows of the class are IDs 37, 42,
            // 50, 54, 59 and 60.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (37, 2, 'Description', 'Y', 'N', null, null, 'DA5657A7B5058DAB66C9C807622D0BB4')");

            // Drive exists only in class 2. It is stored with both flags 'N' and no fallback, at
            // list index 38.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (38, 2, 'Drive', 'N', 'N', null, null, 'E43DC55CC31DB58362F94556DD35C453')");

            // List index 39. None of the class-2 rows from ID 28 to ID 42 has a registry fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (39, 2, 'EightDotThreeFileName', 'N', 'N', null, null, 'F6C07DF21EB578586FECB3261898089B')");

            // Encrypted and EncryptionMethod sit side by side, as their names sort, and neither
            // reads the registry.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (40, 2, 'Encrypted', 'N', 'N', null, null, '537DDBFC38BF640D9D13C2A668B5FF4D')");

            // EncryptionMethod is unique to class 2. With both flags 'N' it is neither shown by
            // default nor always gathered.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (41, 2, 'EncryptionMethod', 'N', 'N', null, null, 'BFC9C696DFE465958C0DF34FB5F97A73')");

            // Extension is shown by default and comes directly before FileName, the first class-2
            // row with a registry fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (42, 2, 'Extension', 'Y', 'N', null, null, '170B6FFC6E009EFE45884301D01878ED')");

            // 'REGKEY' appears in the RegValue column where other rows hold a real value name. It
            // is spelled in capitals, unlike those names. It is matched as written, so keep the
            // exact text.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (43, 2, 'FileName', 'N', 'N', {0}, 'REGKEY', 'C6BA37BFF668FCF3C81890D61519E73A')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\drivers.desc\" }));

            // The list goes back to plain literals after the FileName fallback row. FileSize has
            // no registry source.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (44, 2, 'FileSize', 'N', 'N', null, null, '2664764B1F27B84960E15CD321C07897')");

            // FileType has both flags 'N', appears only in class 2, and lands at list index 45.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (45, 2, 'FileType', 'N', 'N', null, null, 'EC34EA76DF6493E9E1E771ECE411695A')");

            // The FS rows follow the File rows because "fs" sorts after "fi" when case is ignored.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (46, 2, 'FSCreationClassName', 'N', 'N', null, null, '03B6F033FA89931D60F60E2CD6D18B3B')");

            // FSName is found only in class 2 and carries null RegKey and RegValue.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (47, 2, 'FSName', 'N', 'N', null, null, 'C6D9944CCCFD6CA89FE962E014A186B5')");

            // Group is an SQL keyword, but here it sits inside a quoted string literal, so it is
            // stored as plain text.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (48, 2, 'Group', 'N', 'N', null, null, '7AB593AD93B67F4F1E04EBD9054DDBC3')");

            // Hidden recurs in class 12 as ID 410 with the same 'N','N' flags and likewise no
            // fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (49, 2, 'Hidden', 'N', 'N', null, null, 'B671663311CCCB72C9E4BD101B1B0975')");

            // InstallDate is shown by default here. Among its many repeats across the classes,
            // only IDs 10, 280, 597 and 666 carry a registry fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (50, 2, 'InstallDate', 'Y', 'N', null, null, 'A830B79325C372EBA50704C321B5A31B')");

            // InUseCount sorts after InstallDate because "ins" precedes "inu" when case is
            // ignored.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (51, 2, 'InUseCount', 'N', 'N', null, null, '96F748B8FFF42BF331D02607E8BCC6CA')");

            // LastAccessed and LastModified, like most of class 2, keep both RegKey and RegValue
            // null.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (52, 2, 'LastAccessed', 'N', 'N', null, null, '341064F80BE71FA67454BEEFE82D5B73')");

            // LastModified is unique to class 2, has both flags 'N', and lands at list index 53.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (53, 2, 'LastModified', 'N', 'N', null, null, 'E887CC97E9504FE9779230C2544CCC13')");

            // Manufacturer is a default row here. The Name row after it is the only
            // always-gathered property in class 2.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (54, 2, 'Manufacturer', 'Y', 'N', null, null, 'E58B8B98D76CBA7906F830D881D35E0C')");

            // 'REGVALUE' is the companion marker to 'REGKEY', under the same path as ID 43. Both
            // rows of class 2 that have a fallback point at this one key.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (55, 2, 'Name', 'N', 'Y', {0}, 'REGVALUE', 'EC69FD5C357990C43829386DA17D1945')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\drivers.desc\" }));

            // Path appears again in class 17 as ID 589, where it is shown by default. Here both of
            // its flags are 'N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (56, 2, 'Path', 'N', 'N', null, null, 'E21AE62339AB3A94319EB91113E4BA57')");

            // Readable has a counterpart, Writeable, at ID 61. Both are 'N','N' and neither has a
            // fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (57, 2, 'Readable', 'N', 'N', null, null, '2672D211788463E942D641E3FDD7D6D9')");

            // Status in class 2 is 'N','N', as in every class where the name appears.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (58, 2, 'Status', 'N', 'N', null, null, '0FE8499EF93DE90AE6DEA89D049667E3')");

            // System is one of class 2's six default rows. Inside the quoted literal, the word
            // needs no escaping.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (59, 2, 'System', 'Y', 'N', null, null, 'FC18688569839FF26C250A4D9A0BA6D2')");

            // Version is a default row here. In classes 1, 9 and 18 the same name also carries a
            // registry fallback, but not in class 2.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (60, 2, 'Version', 'Y', 'N', null, null, 'FDFBBF15FFA35794FEBE1E5DE451534E')");

            // The last row of class 2, at list index 61. Class 3 begins with ID 62.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (61, 2, 'Writeable', 'N', 'N', null, null, '9162555424E4796AEB7E80D83E5C170D')");

            // Class 3 runs from ID 62 to ID 115.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (62, 3, 'AdminPasswordStatus', 'N', 'N', null, null, 'CC1C99E0C07B0A23D3AB22F58B07BE53')");

            // The second of class 3's 54 rows, which run from ID 62 to ID 115. This one has both
            // flags 'N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (63, 3, 'AutomaticResetBootOption', 'N', 'N', null, null, '0C4F53B55E30A3F51CE65899AABCC1B6')");

            // AutomaticResetCapability follows its BootOption sibling. Both are 'N','N' with no
            // fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (64, 3, 'AutomaticResetCapability', 'N', 'N', null, null, '3D136DFFC19AD3B84DD2012D4BFEF30E')");

            // BootOptionOnLimit and BootOptionOnWatchDog appear only in class 3, and both are
            // plain literals.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (65, 3, 'BootOptionOnLimit', 'N', 'N', null, null, '2669E822E57C81C5212718EE2D8F5C2E')");

            // BootOptionOnWatchDog comes before BootROMSupported because "booto" sorts before
            // "bootr".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (66, 3, 'BootOptionOnWatchDog', 'N', 'N', null, null, '9FA1C162F4948B18D075A6CAD868BB01')");

            // List index 67. Every class-3 row from ID 62 to ID 71 is a plain literal.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (67, 3, 'BootROMSupported', 'N', 'N', null, null, '6241AE0F12F08CCDB48BD3E1F4838DC4')");

            // BootupState has a longer relative, ChassisBootupState, at ID 70. Both are 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (68, 3, 'BootupState', 'N', 'N', null, null, '5D6359A75BF1AA62C2520D91527552B7')");

            // Caption is shown by default in class 3, unlike the 'N','N' Caption rows of classes 1
            // and 2.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (69, 3, 'Caption', 'Y', 'N', null, null, '4D79433174B742EBD62B2D855F61AAA7')");

            // ChassisBootupState exists only in class 3 and has no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (70, 3, 'ChassisBootupState', 'N', 'N', null, null, '7A2D7975AA228C711F0FF0B234027E31')");

            // The last plain row before the two time-zone fallback rows at IDs 72 and 73.
            // CreationClassName keeps its usual 'N','N' flags.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (71, 3, 'CreationClassName', 'N', 'N', null, null, '13ACA4D220F4A57B2ED44D8407EB7B37')");

            // Both time-zone rows share one key and differ only by value name. IDs 72 and 73 must
            // stay next to each other inside class 3 to keep the ID order continuous.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (72, 3, 'CurrentTimeZone', 'N', 'N', {0}, 'StandardName', 'CEB1BD5F5FBA69AD9142C4F98513B917')", new object[] { @"SYSTEM\CurrentControlSet\Control\TimeZoneInformation\" }));

            // Reads Bias under the same TimeZoneInformation path as ID 72. Only the RegKey slot is
            // filled from the argument array.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (73, 3, 'DaylightInEffect', 'N', 'N', {0}, 'Bias', 'E051FF031D1829BAA1726EDD9581D7C8')", new object[] { @"SYSTEM\CurrentControlSet\Control\TimeZoneInformation\" }));

            // Description is shown by default in class 3 and has no registry fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (74, 3, 'Description', 'Y', 'N', null, null, '7D1979F9C12AF39648DBD0166E6F2A84')");

            // The RegValue here has the same text as the Property name. That is a coincidence of
            // this row and not a rule; most rows use a different value name.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (75, 3, 'Domain', 'Y', 'N', {0}, 'Domain', 'BB8976978C6CED8F8B6C0AAB6CDA9000')", new object[] { @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\" }));

            // DomainRole sits right after the Domain fallback row but has no fallback of its own.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (76, 3, 'DomainRole', 'N', 'N', null, null, '50B50289EC72C5AF415BC335F166AA7C')");

            // Unlike CurrentTimeZone and DaylightInEffect, this daylight-saving row reads no
            // registry value.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (77, 3, 'EnableDaylightSavingsTime', 'N', 'N', null, null, '0224AAC26E3FAB918DEFEC15A6CBC15F')");

            // FrontPanelResetStatus appears only in class 3 and is neither default nor always
            // gathered.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (78, 3, 'FrontPanelResetStatus', 'N', 'N', null, null, 'A22AF6519419155089516BCA98158887')");

            // List index 79. "inf" sorts before "ini", which places InfraredSupported ahead of
            // InitialLoadInfo.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (79, 3, 'InfraredSupported', 'N', 'N', null, null, '74482A8138AD574837676C935AAE0114')");

            // InitialLoadInfo pairs by name with LastLoadInfo at ID 83. Both are 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (80, 3, 'InitialLoadInfo', 'N', 'N', null, null, '10365FDFB70641B020C8B905BF1390B8')");

            // InstallDate in class 3 is 'N','N' with no fallback, unlike the default InstallDate
            // of class 2.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (81, 3, 'InstallDate', 'N', 'N', null, null, '1624A8D735F72A43D2F0F8AE79B8C0BE')");

            // One of three password-status rows in class 3, together with IDs 62 and 96. None of
            // them has a fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (82, 3, 'KeyboardPasswordStatus', 'N', 'N', null, null, '0088F0F55C36BF0115DF17B270E0B64A')");

            // LastLoadInfo exists only in class 3. Like InitialLoadInfo, it keeps both fallback
            // columns null.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (83, 3, 'LastLoadInfo', 'N', 'N', null, null, '5C169A5F47C54B756E50B2C41C0DA14E')");

            // Manufacturer and Model, this row and the next, are both shown by default in class 3.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (84, 3, 'Manufacturer', 'Y', 'N', null, null, 'E71C9F7AE4F5D0A21D247B22E81039F4')");

            // Model is also a default row in class 10 as ID 328, but not in class 11 as ID 355.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (85, 3, 'Model', 'Y', 'N', null, null, '5542A2D4071061DD138BD0E05CCE63C4')");

            // Name in class 3 is always gathered but not shown by default. The two flags are
            // independent, and 'N','Y' is a valid combination.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (86, 3, 'Name', 'N', 'Y', null, null, 'E163600C565C022EB7B200171328B01E')");

            // NameFormat sorts right after Name. It is 'N','N' and has no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (87, 3, 'NameFormat', 'N', 'N', null, null, 'B012424506411C15E724A6F2F0B64D4B')");

            // List index 88. A plain literal with both fallback columns null and both flags 'N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (88, 3, 'NetworkServerModeEnabled', 'N', 'N', null, null, 'AA230230E5491210FE07553AE03A943F')");

            // NumberOfProcessors is 'N','N' and exists only in class 3.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (89, 3, 'NumberOfProcessors', 'N', 'N', null, null, 'B2694F0A96A94102DA33720F9CFD9C89')");

            // OEMLogoBitmap and OEMStringArray share a prefix and are both 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (90, 3, 'OEMLogoBitmap', 'N', 'N', null, null, '2A4469B660D8386681B15662EFA58680')");

            // OEMStringArray comes before PartOfDomain because "oe" sorts before "pa".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (91, 3, 'OEMStringArray', 'N', 'N', null, null, '44A6E9AD9611F4EE84BA3B3ACF6D2716')");

            // PartOfDomain has no fallback, although Domain at ID 75 reads the registry.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (92, 3, 'PartOfDomain', 'N', 'N', null, null, '596C3D8E9C410063CDBA5604B3D647AC')");

            // PauseAfterReset is unique to class 3 and carries both flags 'N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (93, 3, 'PauseAfterReset', 'N', 'N', null, null, 'A30B34C9E8CAE06F45A0943F4BD09531')");

            // PowerManagementCapabilities recurs in classes 6, 12, 14 and 19, and it is always
            // 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (94, 3, 'PowerManagementCapabilities', 'N', 'N', null, null, 'CB27B7D9532BDD2C272DC7E4FB29CC39')");

            // PowerManagementSupported follows its companion in the same five classes, with the
            // same flags each time.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (95, 3, 'PowerManagementSupported', 'N', 'N', null, null, '95D31064A4A86CF25AD3F6D879097341')");

            // PowerOnPasswordStatus sorts after PowerManagementSupported because "powero" follows
            // "powerm".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (96, 3, 'PowerOnPasswordStatus', 'N', 'N', null, null, '9DAB9248BC0204D5ED38FA1751334AA9')");

            // PowerState and PowerSupplyState take IDs 97 and 98. Both are 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (97, 3, 'PowerState', 'N', 'N', null, null, 'B5310CCDCEB5D25B9ABFC70A3257C286')");

            // PowerSupplyState is unique to class 3 and has no registry fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (98, 3, 'PowerSupplyState', 'N', 'N', null, null, 'FBF6E982901EFFA7D0B8B0F7D01B03CE')");

            // PrimaryOwnerContact and PrimaryOwnerName have no fallback here, even though class 9
            // reads a RegisteredOwner value for RegisteredUser.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (99, 3, 'PrimaryOwnerContact', 'N', 'N', null, null, 'D3A682645AA71FE651529A113DEDC7B1')");

            // ID 100 is the first three-digit ID. Its list index is still 100, since no earlier
            // row was skipped.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (100, 3, 'PrimaryOwnerName', 'N', 'N', null, null, '82F57B1A82B3A9611EDD34BCE5202C3C')");

            // ResetCapability, ResetCount and ResetLimit form a run of three 'N','N' rows.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (101, 3, 'ResetCapability', 'N', 'N', null, null, '62C40ABFB6A8FAA26302AC89FC824F5C')");

            // ResetCount appears only in class 3 and has null RegKey and RegValue.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (102, 3, 'ResetCount', 'N', 'N', null, null, '300132971F95DC93E81E21476B560C36')");

            // ResetLimit closes the Reset run just before Roles.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (103, 3, 'ResetLimit', 'N', 'N', null, null, 'C42EB01E3BF5496DCFDA08CD5A772D46')");

            // Roles is 'N','N'. Class 14 has a singular Role at ID 535 with the same flags.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (104, 3, 'Roles', 'N', 'N', null, null, '68268B8FD5A995FF090DB1FBAA90FC70')");

            // Status keeps both flags 'N' in class 3, as it does elsewhere.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (105, 3, 'Status', 'N', 'N', null, null, 'E0D84D8527231A2882C4B1FAE59F1D08')");

            // SupportContactDescription appears only in class 3 and is stored as a plain literal.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (106, 3, 'SupportContactDescription', 'N', 'N', null, null, '677A935D75E2B55354642D7ECE535045')");

            // The first of three SystemStartup rows, IDs 107 to 109. None of them has a fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (107, 3, 'SystemStartupDelay', 'N', 'N', null, null, '529BE8BAD5A3CB4DCE21F7D91B321488')");

            // SystemStartupOptions sits between Delay and Setting, since "o" falls between "d" and
            // "s".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (108, 3, 'SystemStartupOptions', 'N', 'N', null, null, '35B4FEEBF2BAA786DD0C4FC06B79B983')");

            // SystemStartupSetting is the last of the three SystemStartup rows.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (109, 3, 'SystemStartupSetting', 'N', 'N', null, null, '7A52A9D02876F864CC9428E30209D76F')");

            // SystemType is 'N','N' and appears only in class 3.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (110, 3, 'SystemType', 'N', 'N', null, null, '7E4E8A2568C73F867E07FFB1E5959530')");

            // ThermalState comes before TotalPhysicalMemory. With Name and UserName, that row
            // makes three always-gathered rows in class 3.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (111, 3, 'ThermalState', 'N', 'N', null, null, '07BDD5805BDC3C5A3F1CF0DA599C0BEE')");

            // TotalPhysicalMemory is the only class-3 property marked both default and always
            // gathered.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (112, 3, 'TotalPhysicalMemory', 'Y', 'Y', null, null, '64169C459E73EC633BE954FAEBC71104')");

            // UserName is always gathered but not default. Class 5 has a UserName at ID 143 that
            // is default but not always gathered.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (113, 3, 'UserName', 'N', 'Y', null, null, '8ED6ADBC2210867BC07C644E1AA12FA2')");

            // WakeUpType is 'N','N'. After it, only Workgroup remains before class 3 ends at ID
            // 115.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (114, 3, 'WakeUpType', 'N', 'N', null, null, '46F3B424DD4222BC5BB46C8657E8F6CC')");

            // The last row of class 3. Workgroup has no fallback, unlike Domain at ID 75.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (115, 3, 'Workgroup', 'N', 'N', null, null, '02CAD6AE63FB970E45AFE6EB59B267B6')");

            // Class 4 starts here. Its registry paths begin at Control Panel rather than at a
            // machine-wide root such as SOFTWARE, SYSTEM or HARDWARE, unlike the paths of the
            // other classes.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (116, 4, 'BorderWidth', 'N', 'N', {0}, 'BorderWidth', 'C2181A2016F532C799E2C1F3B93D00CE')", new object[] { @"Control Panel\Desktop\WindowMetrics\" }));

            // Caption in class 4 is a plain row between the fallback rows at IDs 116 and 118.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (117, 4, 'Caption', 'N', 'N', null, null, '9CFAF877AE6219886A8782FB8AFE335C')");

            // CoolSwitch and the rows after it in class 4 share the Desktop path. The
            // WindowMetrics rows use a deeper path under the same parent.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (118, 4, 'CoolSwitch', 'N', 'N', {0}, 'CoolSwitch', '7EF13F1692CDCD8BD2F0C9DAC2BACD65')", new object[] { @"Control Panel\Desktop\" }));

            // CursorBlinkRate reads a value of the same name under the Desktop path, as CoolSwitch
            // does.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (119, 4, 'CursorBlinkRate', 'N', 'N', {0}, 'CursorBlinkRate', '08D2260FACC59944F77025B01D3CD2E4')", new object[] { @"Control Panel\Desktop\" }));

            // Description in class 4 has no fallback and both flags 'N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (120, 4, 'Description', 'N', 'N', null, null, 'DD1A200DF60AB89E7901F874D4E8C8A8')");

            // Another Desktop-path row whose RegValue matches its Property name exactly.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (121, 4, 'DragFullWindows', 'N', 'N', {0}, 'DragFullWindows', '313FCBEBEC3B123C1DE54968FD15C31E')", new object[] { @"Control Panel\Desktop\" }));

            // GridGranularity also reads a same-named value under the Desktop path.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (122, 4, 'GridGranularity', 'N', 'N', {0}, 'GridGranularity', 'FD749F11AD29390BEB25C6C219271528')", new object[] { @"Control Panel\Desktop\" }));

            // IconSpacing uses the deeper WindowMetrics path, like BorderWidth at ID 116 and
            // IconTitleWrap at ID 126.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (123, 4, 'IconSpacing', 'N', 'N', {0}, 'IconSpacing', 'A651744A8FEF531DB122302A89321CB7')", new object[] { @"Control Panel\Desktop\WindowMetrics\" }));

            // IconTitleFaceName and IconTitleSize have no fallback, though IconTitleWrap beside
            // them does.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (124, 4, 'IconTitleFaceName', 'N', 'N', null, null, 'C9627B09DAF61ED97550ACAC4E175B72')");

            // IconTitleSize is 'N','N', with null RegKey and RegValue.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (125, 4, 'IconTitleSize', 'N', 'N', null, null, '05CE1563C797BB5E77B7CE84C34620F5')");

            // The third and last WindowMetrics row of class 4. The other nine fallback rows of the
            // class use the Desktop path.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (126, 4, 'IconTitleWrap', 'N', 'N', {0}, 'IconTitleWrap', 'B0A49E801683325D08AACB020B805E6C')", new object[] { @"Control Panel\Desktop\WindowMetrics\" }));

            // Name is the only always-gathered property in class 4, and it has no registry
            // fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (127, 4, 'Name', 'N', 'Y', null, null, 'FF09D2DD87BA66EE82B7D9AC0E289A02')");

            // Pattern has no fallback in class 4 and both flags 'N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (128, 4, 'Pattern', 'N', 'N', null, null, '14D57F2B81BA320F6688ECE4C97122D6')");

            // The first default row of class 4. The other two are ScreenSaverSecure at ID 131 and
            // Wallpaper at ID 134.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (129, 4, 'ScreenSaverActive', 'Y', 'N', {0}, 'ScreenSaverActive', '2E40EC27B58B56043517068568CEB1D4')", new object[] { @"Control Panel\Desktop\" }));

            // ScreenSaverExecutable is the only ScreenSaver row in class 4 without a registry
            // fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (130, 4, 'ScreenSaverExecutable', 'N', 'N', null, null, 'C73EFB44ABA0E7E395721745BBCA5C65')");

            // The Property name ScreenSaverSecure differs from its RegValue ScreenSaverIsSecure.
            // Look up the value name here and do not derive it from the property name.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (131, 4, 'ScreenSaverSecure', 'Y', 'N', {0}, 'ScreenSaverIsSecure', 'B39B44AABEBF6CCDA4D01CB2AB2F5C5E')", new object[] { @"Control Panel\Desktop\" }));

            // The value name ScreenSaveTimeOut is spelled differently from the Property
            // ScreenSaverTimeout, in both wording and letter case. Copy it exactly as given.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (132, 4, 'ScreenSaverTimeout', 'N', 'N', {0}, 'ScreenSaveTimeOut', '87E543A8325DC5F049197A17D478855F')", new object[] { @"Control Panel\Desktop\" }));

            // SettingID recurs in class 7 as ID 233, likewise 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (133, 4, 'SettingID', 'N', 'N', null, null, 'A806BA983675428D6F10844AF5E2A511')");

            // Wallpaper is shown by default and reads a value of the same name under the Desktop
            // path.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (134, 4, 'Wallpaper', 'Y', 'N', {0}, 'Wallpaper', 'D4D50703CCDF724406A638B07C248FE7')", new object[] { @"Control Panel\Desktop\" }));

            // WallpaperStretched has no fallback, though Wallpaper and WallpaperTiled around it
            // do.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (135, 4, 'WallpaperStretched', 'N', 'N', null, null, '88FEE7F97C1E4C2B075AA08425BE74CF')");

            // WallpaperTiled reads TileWallpaper, another case where the value name does not
            // follow from the property name.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (136, 4, 'WallpaperTiled', 'N', 'N', {0}, 'TileWallpaper', '6734B86E2253CA20FD0997232DAE9EE4')", new object[] { @"Control Panel\Desktop\" }));

            // Class 5 runs from ID 137 to ID 144 and has no registry fallbacks. Caption here is
            // always gathered but not shown by default.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (137, 5, 'Caption', 'N', 'Y', null, null, 'FB116D28688D80E4FDA79E11A458797A')");

            // Description is a default row here. Six of class 5's eight rows are shown by default.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (138, 5, 'Description', 'Y', 'N', null, null, 'BD4EAAEDAD6FE4BB8EC39FA087B14C02')");

            // InstallDate is a default row in class 5 and has no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (139, 5, 'InstallDate', 'Y', 'N', null, null, 'D92048AF81D84A7AA6A61347CC3B02F6')");

            // Name is default but not always gathered in class 5. Caption at ID 137 has the
            // reverse combination.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (140, 5, 'Name', 'Y', 'N', null, null, '3210A3BDE93AA69125953C51588F0522')");

            // Status and Caption are the only class-5 rows that are not shown by default.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (141, 5, 'Status', 'N', 'N', null, null, 'F8C6AAD795A292CD1A58C69E38E08970')");

            // SystemVariable is unique to class 5 and shown by default.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (142, 5, 'SystemVariable', 'Y', 'N', null, null, '7E28013CEB5FF672E07022EAB479858C')");

            // UserName is shown by default here, unlike UserName in class 3 at ID 113.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (143, 5, 'UserName', 'Y', 'N', null, null, '9F4AE60714DB1150840F35B94EFC7BE8')");

            // The last row of class 5. Class 6 starts at ID 145.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (144, 5, 'VariableValue', 'Y', 'N', null, null, '7175285D709D07EFCC0EE23A39BEC5D7')");

            // Class 6 runs from ID 145 to ID 184. Both Description and DeviceID are always
            // gathered in this class.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (145, 6, 'Access', 'N', 'N', null, null, 'C1779B1FF5AB20DCB472BFA9DAD3D822')");

            // Availability is 'N','N' here and likewise in classes 12, 14 and 19.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (146, 6, 'Availability', 'N', 'N', null, null, '947E6CA9EB17A375959A7BE7956E484C')");

            // BlockSize pairs by name with NumberOfBlocks at ID 166. Both are 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (147, 6, 'BlockSize', 'N', 'N', null, null, '234027CDC50E9DE13D8AE006BC11D9E9')");

            // Caption is not shown by default in class 6, and it carries no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (148, 6, 'Caption', 'N', 'N', null, null, '36ECC89A830063EBFAE5DE70A5BD2573')");

            // Compressed also appears in class 2 as ID 31, with identical flags.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (149, 6, 'Compressed', 'N', 'N', null, null, '62B398ACC7CCAF9ADCE1569A48F24C45')");

            // ConfigManagerErrorCode recurs in classes 12, 14 and 19 with the same flags.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (150, 6, 'ConfigManagerErrorCode', 'N', 'N', null, null, '9A27D0A34163E9D304A800D6E854E92F')");

            // ConfigManagerUserConfig follows it in the same four classes, right after the
            // error-code row each time.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (151, 6, 'ConfigManagerUserConfig', 'N', 'N', null, null, '8ACF7F6EB345D279983D19B3B46B9741')");

            // List index 152. A plain literal with both flags 'N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (152, 6, 'CreationClassName', 'N', 'N', null, null, 'ECE1162771E40FAE6E495B862304B4DF')");

            // Description is always gathered but not default here. In class 5 the combination is
            // reversed.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (153, 6, 'Description', 'N', 'Y', null, null, 'A52DAB410A9C1520D04A75909B19BE8E')");

            // DeviceID is always gathered in classes 6, 12, 14 and 19. Only in class 12 is it also
            // shown by default.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (154, 6, 'DeviceID', 'N', 'Y', null, null, 'EDA87376155371C06FDC266E50395E33')");

            // DriveType appears only in class 6, with both flags 'N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (155, 6, 'DriveType', 'N', 'N', null, null, '128E36922388C7ACEBFBBADE32CAFA79')");

            // ErrorCleared recurs in classes 12, 14 and 19 with the same flags.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (156, 6, 'ErrorCleared', 'N', 'N', null, null, 'B1B622A0184557EF7BA67BA9026FC961')");

            // ErrorDescription recurs in the same three classes, right after ErrorCleared each
            // time.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (157, 6, 'ErrorDescription', 'N', 'N', null, null, 'C63D64EC69ABA76E452F92EA795B4116')");

            // ErrorMethodology, unlike its two neighbours, appears only in class 6.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (158, 6, 'ErrorMethodology', 'N', 'N', null, null, '0627A8DBAEA3359658C006FBA0D53B3C')");

            // FileSystem is 'N','N' and unique to class 6.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (159, 6, 'FileSystem', 'N', 'N', null, null, 'F3C1993236FD02A36F2F9865656394D1')");

            // The first of three default rows in class 6. The other two are Size and
            // VolumeSerialNumber.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (160, 6, 'FreeSpace', 'Y', 'N', null, null, '13C01B7665D3E7DC9E7EAF4033557C17')");

            // InstallDate in class 6 is 'N','N' without a fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (161, 6, 'InstallDate', 'N', 'N', null, null, '422EF308657296907135827C10E13E87')");

            // LastErrorCode recurs in classes 12, 14 and 19, always with both flags 'N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (162, 6, 'LastErrorCode', 'N', 'N', null, null, '2C9CA6912A4BD43E0CE908767494E9BB')");

            // MaximumComponentLength exists only in class 6.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (163, 6, 'MaximumComponentLength', 'N', 'N', null, null, 'F5CA9E8C290A8FDE8ADD57C2610F58C9')");

            // MediaType is 'N','N' here but shown by default in class 10 as ID 327.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (164, 6, 'MediaType', 'N', 'N', null, null, 'B602D5FE59518C76372BC04E6A1AB3D0')");

            // Name in class 6 has both flags 'N'. The always-gathered rows of this class are
            // Description and DeviceID.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (165, 6, 'Name', 'N', 'N', null, null, '663E8155B0F77E2122A48384D816B362')");

            // NumberOfBlocks is unique to class 6 and lands at list index 166.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (166, 6, 'NumberOfBlocks', 'N', 'N', null, null, '3E8226BA08A91D10BC8DBC9967BB02B2')");

            // PNPDeviceID recurs in classes 12, 14 and 19, always 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (167, 6, 'PNPDeviceID', 'N', 'N', null, null, '871F07BC1D2F0458F4E8131253BF4C8E')");

            // PowerManagementCapabilities is 'N','N' here, as in class 3.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (168, 6, 'PowerManagementCapabilities', 'N', 'N', null, null, 'E6A7BE1CB6F5E5782B6CC48AD0C844B7')");

            // PowerManagementSupported follows its companion here too.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (169, 6, 'PowerManagementSupported', 'N', 'N', null, null, '1F015524C22016F4883D977AB901C8B6')");

            // ProviderName is unique to class 6 and stored as a plain literal.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (170, 6, 'ProviderName', 'N', 'N', null, null, '260FA96A65AECF0BD4DD5B1C368F5682')");

            // Purpose sorts just before the three Quotas rows that follow.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (171, 6, 'Purpose', 'N', 'N', null, null, 'F0AED89F21511CE4D6AC3022D519153A')");

            // The first of three Quotas rows, IDs 172 to 174. None of them has a fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (172, 6, 'QuotasDisabled', 'N', 'N', null, null, 'FCADF19FB41E2C93A603C6EDFF10E606')");

            // QuotasIncomplete sorts between Disabled and Rebuilding.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (173, 6, 'QuotasIncomplete', 'N', 'N', null, null, '5AE556F3BD3B8B4CC438EF52A178135B')");

            // QuotasRebuilding ends the Quotas run.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (174, 6, 'QuotasRebuilding', 'N', 'N', null, null, 'E1994D6693854931F959EB0BB7A4A10A')");

            // Size is the second default row of class 6.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (175, 6, 'Size', 'Y', 'N', null, null, '8A485F67BFF13F36185C303C709793E8')");

            // Status keeps both flags 'N' in class 6.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (176, 6, 'Status', 'N', 'N', null, null, '7F719131D9F3B930530D77E2CC286D07')");

            // StatusInfo recurs in classes 12, 14 and 19.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (177, 6, 'StatusInfo', 'N', 'N', null, null, '0693E9EC3C92A50CCA5863B9F65083C0')");

            // SupportsDiskQuotas and SupportsFileBasedCompression appear only in class 6.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (178, 6, 'SupportsDiskQuotas', 'N', 'N', null, null, '48217238DBF8BFF593888462249D6C18')");

            // List index 179. Both fallback columns are null.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (179, 6, 'SupportsFileBasedCompression', 'N', 'N', null, null, '4189A36CB65EF75C5F73C164EF410E6A')");

            // SystemCreationClassName recurs in classes 12, 14, 16 and 19.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (180, 6, 'SystemCreationClassName', 'N', 'N', null, null, '71CC94899171D62BCB856946816BAB44')");

            // SystemName recurs in the same four classes, each time right after
            // SystemCreationClassName.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (181, 6, 'SystemName', 'N', 'N', null, null, 'DBE2A4A5C70A6DE4867DB44327DEA605')");

            // VolumeDirty, VolumeName and VolumeSerialNumber close class 6.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (182, 6, 'VolumeDirty', 'N', 'N', null, null, 'FE34EDBD6DCC9C3B3D958590B6E8DC12')");

            // VolumeName is 'N','N'. Of the three Volume rows, only VolumeSerialNumber is a
            // default.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (183, 6, 'VolumeName', 'N', 'N', null, null, '4B36F444328DD8338558B2C057C1F6DF')");

            // The last row of class 6 and its third default row.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (184, 6, 'VolumeSerialNumber', 'Y', 'N', null, null, '6DC5B9A48B0535422C66655F08AD84A1')");

            // Class 7 runs from ID 185 to ID 244. Its fallbacks point at two locations: the
            // per-interface key and the network control key.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (185, 7, 'ArpAlwaysSourceRoute', 'N', 'N', null, null, '47C67EED7CA354CB8359449421B3D3C5')");

            // The second of class 7's 60 rows. ArpAlwaysSourceRoute and ArpUseEtherSNAP both lack
            // a registry fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (186, 7, 'ArpUseEtherSNAP', 'N', 'N', null, null, 'A870E715FCAEE7CC7A226B24914F9C16')");

            // Caption in class 7 is 'N','N' and, unlike Description at ID 193, reads no registry
            // value.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (187, 7, 'Caption', 'N', 'N', null, null, 'FBD556A6670FFAE067C958D7D0D83D4A')");

            // DatabasePath appears only in class 7. It sits at list index 188 with both fallback
            // columns null.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (188, 7, 'DatabasePath', 'N', 'N', null, null, '73FA0B9A8BBC8930EEAF11ADEF158C0E')");

            // DeadGWDetectEnabled comes directly before DefaultIPGateway, the first class-7 row
            // with a registry fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (189, 7, 'DeadGWDetectEnabled', 'N', 'N', null, null, '8434642D12764BC3218B501542F79B4A')");

            // The interface path ends at the Interfaces key itself, one level above any single
            // interface. The row stores only this shared parent path.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (190, 7, 'DefaultIPGateway', 'N', 'N', {0}, 'DefaultGateway', '54AE840144B6A4A400482DBC9EF07986')", new object[] { @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\" }));

            // DefaultTOS and DefaultTTL follow the gateway row as plain literals without
            // fallbacks.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (191, 7, 'DefaultTOS', 'N', 'N', null, null, '27783936425CDA51C6A83F1E3DA70316')");

            // DefaultTTL sits just before Description, the one class-7 row that points at the
            // Control\Network path.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (192, 7, 'DefaultTTL', 'N', 'N', null, null, '392A58C2C62B0E368E3A52602FECF426')");

            // Description in class 7 is default, always gathered, and uses the 'REGKEY' marker. It
            // is the only class-7 row pointing at the Control\Network path.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (193, 7, 'Description', 'Y', 'Y', {0}, 'REGKEY', '5430320B7EC0BAAB5F4996C5B9D3F256')", new object[] { @"SYSTEM\CurrentControlSet\Control\Network\" }));

            // Reads EnableDHCP under the Interfaces path. The value name does not follow from the
            // property name and must be copied as written.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (194, 7, 'DHCPEnabled', 'N', 'N', {0}, 'EnableDHCP', '456815A50141C47982CFE0406240D152')", new object[] { @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\" }));

            // DHCPLeaseExpires reads LeaseTerminatesTime under the Interfaces path, another value
            // name that differs from its property.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (195, 7, 'DHCPLeaseExpires', 'N', 'N', {0}, 'LeaseTerminatesTime', '0CC8871E782421A0F92F57483AFE6E23')", new object[] { @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\" }));

            // Reads LeaseObtainedTime, the counterpart of the previous row's value, under the same
            // Interfaces path.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (196, 7, 'DHCPLeaseObtained', 'N', 'N', {0}, 'LeaseObtainedTime', 'B523B8D04A39A63C7BEF7C6730DAB796')", new object[] { @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\" }));

            // DHCPServer is shown by default and reads DhcpServer, a name that differs from the
            // property only in letter case.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (197, 7, 'DHCPServer', 'Y', 'N', {0}, 'DhcpServer', '4A10D54F65CA0167ADCCBA0238AC1934')", new object[] { @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\" }));

            // The five DNS-prefixed rows from ID 198 to ID 202 have no registry fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (198, 7, 'DNSDomain', 'N', 'N', null, null, 'B9BC812EDDFDCB6D0F1C3BA2692DDADA')");

            // DNSDomainSuffixSearchOrder is 'N','N' and sorts after DNSDomain, whose name it
            // extends.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (199, 7, 'DNSDomainSuffixSearchOrder', 'N', 'N', null, null, '5BCEC84291D291E185820BA3BED179D2')");

            // DNSEnabledForWINSResolution is unique to class 7, at list index 200.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (200, 7, 'DNSEnabledForWINSResolution', 'N', 'N', null, null, '8024137C5E3C2A6FC869B684DCD871A3')");

            // DNSHostName has no fallback and both flags 'N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (201, 7, 'DNSHostName', 'N', 'N', null, null, 'D9FFC356FD7B23D7CA3A1E6AAB631C46')");

            // DNSServerSearchOrder is the last of the DNS-prefixed rows.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (202, 7, 'DNSServerSearchOrder', 'N', 'N', null, null, '5252D163BBF1A2D2D05664DC4B6479BD')");

            // "domain" sorts after "dns" when case is ignored, so this row follows the DNS group.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (203, 7, 'DomainDNSRegistrationEnabled', 'N', 'N', null, null, '46B0924C7D0EE41140BCCB28639A13FC')");

            // ForwardBufferMemory is unique to class 7 and stored as a plain literal.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (204, 7, 'ForwardBufferMemory', 'N', 'N', null, null, 'A7694232F5AD90F57B587BFCC58D93BE')");

            // "fu" follows "fo", which places FullDNSRegistrationEnabled after
            // ForwardBufferMemory.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (205, 7, 'FullDNSRegistrationEnabled', 'N', 'N', null, null, '3E8D8428B1E4D67B976ABEEE1B05E615')");

            // GatewayCostMetric has no fallback, unlike DefaultIPGateway at ID 190.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (206, 7, 'GatewayCostMetric', 'N', 'N', null, null, '90E1F1F26C9EFF3D26421F4FD58F5A09')");

            // IGMPLevel comes before Index because "ig" sorts before "in".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (207, 7, 'IGMPLevel', 'N', 'N', null, null, '49E7478D5D9F5A1FC67C43FE0A109265')");

            // Index is always gathered but not shown by default. With Description and IPAddress it
            // makes three always-gathered rows in class 7.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (208, 7, 'Index', 'N', 'Y', null, null, '64C0D53C816BF21B424B0ED196C169F2')");

            // IPAddress reads a value with the same name under the Interfaces path. It is marked
            // both default and always gathered.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (209, 7, 'IPAddress', 'Y', 'Y', {0}, 'IPAddress', 'CF1FC81E348705BE1AC056D1B647ACAA')", new object[] { @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\" }));

            // IPConnectionMetric is 'N','N' and follows the IPAddress fallback row.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (210, 7, 'IPConnectionMetric', 'N', 'N', null, null, '8C2414B4BD8E551F2974BA8FB917D190')");

            // IPEnabled has no fallback and lands at list index 211.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (211, 7, 'IPEnabled', 'N', 'N', null, null, 'A704778E4EA175F01C6327FDE00B8A15')");

            // IPFilterSecurityEnabled and IPPortSecurityEnabled are both 'N','N' and unique to
            // class 7.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (212, 7, 'IPFilterSecurityEnabled', 'N', 'N', null, null, '3BD7C9EFEA3F05796E4EF20B891B9F5F')");

            // IPPortSecurityEnabled comes before the IPSecPermit rows since "ipp" sorts before
            // "ips".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (213, 7, 'IPPortSecurityEnabled', 'N', 'N', null, null, 'EA881CAEC816CD114B6BCACD6FC4A21E')");

            // The first of three IPSecPermit rows, IDs 214 to 216. None of them has a fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (214, 7, 'IPSecPermitIPProtocols', 'N', 'N', null, null, '07ACCADFB3079E01ADDFB8BA8CE92769')");

            // IPSecPermitTCPPorts sits between the protocol and UDP rows, as "ip" < "tc" < "ud".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (215, 7, 'IPSecPermitTCPPorts', 'N', 'N', null, null, '242883591F54F3D2796FF32E708013C1')");

            // IPSecPermitUDPPorts ends the IPSecPermit run, and IPSubnet follows.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (216, 7, 'IPSecPermitUDPPorts', 'N', 'N', null, null, '3F31462FCF4C7A32A187004A36F1A1D5')");

            // IPSubnet is shown by default and reads SubnetMask under the Interfaces path.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (217, 7, 'IPSubnet', 'Y', 'N', {0}, 'SubnetMask', 'D926A81A8C2EDBCD748E974D13D21574')", new object[] { @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\" }));

            // IPUseZeroBroadcast follows IPSubnet because "ipsu" sorts before "ipus".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (218, 7, 'IPUseZeroBroadcast', 'N', 'N', null, null, 'B5379FA10E451CD0C85FDAC0A2CA1424')");

            // The first of six IPX rows, IDs 219 to 224. None of them has a fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (219, 7, 'IPXAddress', 'N', 'N', null, null, '3354EC956FBC67DAEC62FDE8BF830962')");

            // IPXEnabled, the second of the IPX run, is 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (220, 7, 'IPXEnabled', 'N', 'N', null, null, '4723AAC05F634BDA2F901797688C67FE')");

            // IPXFrameType, the third of the IPX run, has null RegKey and RegValue.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (221, 7, 'IPXFrameType', 'N', 'N', null, null, '49692CE1E339245A377B3CA5407CB0A0')");

            // IPXMediaType is 'N','N'. Class 6 has a plain MediaType at ID 164.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (222, 7, 'IPXMediaType', 'N', 'N', null, null, 'C8D4732A62F5EB556E6BC5DBA92FEE18')");

            // IPXNetworkNumber, the fifth of the IPX run, is unique to class 7.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (223, 7, 'IPXNetworkNumber', 'N', 'N', null, null, '3CA0902B99DC23296E51EB60CABE0D87')");

            // IPXVirtualNetNumber ends the IPX run at list index 224.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (224, 7, 'IPXVirtualNetNumber', 'N', 'N', null, null, 'F2CE288693E6C376772707C3036D98EC')");

            // KeepAliveInterval and KeepAliveTime form a pair, both 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (225, 7, 'KeepAliveInterval', 'N', 'N', null, null, 'D6317CB97D15E0460FA61C931C4A44F4')");

            // KeepAliveTime sorts after KeepAliveInterval since "i" comes before "t".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (226, 7, 'KeepAliveTime', 'N', 'N', null, null, 'EC4A8E41F2E13793C788C118384ECE8F')");

            // MACAddress is shown by default but not always gathered, and it has no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (227, 7, 'MACAddress', 'Y', 'N', null, null, 'D077360B5417ADDB7E93F5EB46075290')");

            // MTU is stored in capitals exactly as written, with both flags 'N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (228, 7, 'MTU', 'N', 'N', null, null, '0C91B004880965CC1FEB077D53CF4AED')");

            // NumForwardPackets is unique to class 7, at list index 229.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (229, 7, 'NumForwardPackets', 'N', 'N', null, null, 'EDADA2E506CF9B0D5B12D23FE4A5AFE2')");

            // PMTUBHDetectEnabled and PMTUDiscoveryEnabled share a prefix and are both 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (230, 7, 'PMTUBHDetectEnabled', 'N', 'N', null, null, '5BCAA817ADD02DA88441EA2C44296B92')");

            // PMTUDiscoveryEnabled follows the BH row since "b" sorts before "d".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (231, 7, 'PMTUDiscoveryEnabled', 'N', 'N', null, null, 'FE4AF6CBACA9431AB9CA7D58F1A56F2B')");

            // ServiceName is 'N','N' and appears only in class 7.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (232, 7, 'ServiceName', 'N', 'N', null, null, '622E2DF7777C288327F193E560A2E982')");

            // SettingID also appears in class 4 as ID 133, likewise 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (233, 7, 'SettingID', 'N', 'N', null, null, 'C610A15A199CF91157E1B8446C7AF431')");

            // TcpipNetbiosOptions comes before the TcpMax rows because "tcpi" sorts before "tcpm".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (234, 7, 'TcpipNetbiosOptions', 'N', 'N', null, null, '5DC2DF288F537E6714A47AE34065F910')");

            // The first of two TcpMax rows. Neither of them reads the registry.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (235, 7, 'TcpMaxConnectRetransmissions', 'N', 'N', null, null, 'B49ED4EA0D70E3A62EF01963F7B3B298')");

            // TcpMaxDataRetransmissions sorts after the Connect variant since "d" follows "c".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (236, 7, 'TcpMaxDataRetransmissions', 'N', 'N', null, null, '392ADF962182C4EE8FA18A90034EB753')");

            // TcpNumConnections is 'N','N' and lands at list index 237.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (237, 7, 'TcpNumConnections', 'N', 'N', null, null, 'AF586842AD1B899DC5D87ADB548B1A47')");

            // TcpUseRFC1122UrgentPointer keeps its digits inside the quoted name, which is stored
            // as written.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (238, 7, 'TcpUseRFC1122UrgentPointer', 'N', 'N', null, null, 'AD42ADE240775AC432E1DC8E597D2385')");

            // TcpWindowSize is the last Tcp-prefixed row before the WINS group.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (239, 7, 'TcpWindowSize', 'N', 'N', null, null, 'FC757722FBFA8682612215A29CE7589F')");

            // The first of five WINS rows, IDs 240 to 244. None of them has a fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (240, 7, 'WINSEnableLMHostsLookup', 'N', 'N', null, null, 'E7468425AF23E3A71FD299A2B653F529')");

            // WINSHostLookupFile is 'N','N' with null fallback columns.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (241, 7, 'WINSHostLookupFile', 'N', 'N', null, null, '225AAAFC69BA1F8D1354AA62767EB087')");

            // WINSPrimaryServer pairs with WINSSecondaryServer at ID 244.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (242, 7, 'WINSPrimaryServer', 'N', 'N', null, null, '367DAD5B6D4A45F3AE4CCFF6E27F5A93')");

            // WINSScopeID sorts between Primary and Secondary, as "sc" precedes "se".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (243, 7, 'WINSScopeID', 'N', 'N', null, null, '37E496E02DD49DA6F1076DBD71BD5E3E')");

            // The last row of class 7, at list index 244. Class 8 starts at ID 245.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (244, 7, 'WINSSecondaryServer', 'N', 'N', null, null, '3D41BFDA76854B10AA459544E95BEDE9')");

            // Class 8 runs from ID 245 to ID 256.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (245, 8, 'Caption', 'Y', 'N', null, null, '6792E7282B3A41B1D262BC47F69FE4CD')");

            // CheckID and CheckMode appear only in class 8, and both have flags 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (246, 8, 'CheckID', 'N', 'N', null, null, 'DCEC08D3101A60723444C6523B1B2512')");

            // CheckMode follows CheckID because "i" sorts before "m".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (247, 8, 'CheckMode', 'N', 'N', null, null, 'EB5B469A100B69D86389ED70C919B2FC')");

            // DataSource is one of four default rows in class 8, with Caption, Description and
            // DriverDescription.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (248, 8, 'DataSource', 'Y', 'N', null, null, 'B6DB5174BE021374AE07054C303BA797')");

            // In this class Description uses 'REGVALUE' and Name uses 'REGKEY', both under the
            // same ODBC drivers path. The two markers pair up under one key, as in class 2.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (249, 8, 'Description', 'Y', 'N', {0}, 'REGVALUE', '2FA574EF92F730F5905A2F06A5505074')", new object[] { @"SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers\" }));

            // DriverDescription is shown by default but, unlike Description before it, has no
            // registry fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (250, 8, 'DriverDescription', 'Y', 'N', null, null, '1E4093AB0DCFC30742460144B829F79D')");

            // Name is the only always-gathered row of class 8. Its RegKey path is the same ODBC
            // Drivers path as ID 249.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (251, 8, 'Name', 'N', 'Y', {0}, 'REGKEY', 'FE4E57A383F4E0B837342423C8C76C62')", new object[] { @"SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers\" }));

            // Registration is unique to class 8 and has null fallback columns.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (252, 8, 'Registration', 'N', 'N', null, null, '1EFE3D46357EC5516179D8E5A4DA657F')");

            // SoftwareElementID repeats its class-1 counterpart at ID 23, with identical flags.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (253, 8, 'SoftwareElementID', 'N', 'N', null, null, '9C449E7CA770E9F94C755D93F820D879')");

            // SoftwareElementState mirrors ID 24 of class 1, also 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (254, 8, 'SoftwareElementState', 'N', 'N', null, null, 'B4D50A491AE45F45F15CEC4A19943D81')");

            // TargetOperatingSystem mirrors ID 26 of class 1.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (255, 8, 'TargetOperatingSystem', 'N', 'N', null, null, '741478AB4064FCB5AB329493949C84C7')");

            // The last row of class 8. Version has no fallback here, unlike Version in classes 1,
            // 9 and 18.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (256, 8, 'Version', 'N', 'N', null, null, '56429A8DA82190C20A96AF00945E312E')");

            // Class 9 runs from ID 257 to ID 317. Most of its fallbacks share the Windows NT
            // CurrentVersion path.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (257, 9, 'BootDevice', 'N', 'N', null, null, '79545DE02E31492B68E10B3D45022A34')");

            // BuildNumber is shown by default and reads CurrentBuildNumber. All ten fallback rows
            // of class 9 use this same CurrentVersion path.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (258, 9, 'BuildNumber', 'Y', 'N', {0}, 'CurrentBuildNumber', '19A49E6766896E7D0DFED3EC41B247E5')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\" }));

            // BuildType has no fallback, even though it sits between two rows that read
            // CurrentVersion values.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (259, 9, 'BuildType', 'N', 'N', null, null, 'E25E47D584664A7DB0C628419CC18745')");

            // Caption and Name (ID 288) both read ProductName. Only Caption is marked default and
            // always gathered.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (260, 9, 'Caption', 'Y', 'Y', {0}, 'ProductName', '7BB6F2DB57F7F9DFFE9E17AB9DFFFF16')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\" }));

            // CodeSet has both flags 'N' here, matching class 1's CodeSet at ID 5.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (261, 9, 'CodeSet', 'N', 'N', null, null, 'A862D899912340C45076CB157B1FD6C4')");

            // CountryCode is unique to class 9, at list index 262.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (262, 9, 'CountryCode', 'N', 'N', null, null, '5304226383668F3FBC364527389D7972')");

            // CreationClassName is 'N','N', as in every class where it appears.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (263, 9, 'CreationClassName', 'N', 'N', null, null, '744A344623F5772D467FFA55232C15EC')");

            // CSCreationClassName also appears in classes 2 and 13, and it is always 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (264, 9, 'CSCreationClassName', 'N', 'N', null, null, '29D17AE61B4C20DD36C8B42DD09C0168')");

            // CSDVersion reads a value of the same name and is marked both default and always
            // gathered.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (265, 9, 'CSDVersion', 'Y', 'Y', {0}, 'CSDVersion', '42DF00A33BA6ACE5B0E8D8EDBA54B031')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\" }));

            // CSName follows CSDVersion because "csd" sorts before "csn".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (266, 9, 'CSName', 'N', 'N', null, null, 'D4E6586F00BE87ED8E190D9F6AAD8D15')");

            // CurrentTimeZone has no fallback here, while class 3's CurrentTimeZone at ID 72 reads
            // StandardName.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (267, 9, 'CurrentTimeZone', 'N', 'N', null, null, '91A2CB6010FEBDAF4621BCC44929169E')");

            // The first of four DataExecutionPrevention rows. The underscore and digits stay
            // inside the quoted name, as written.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (268, 9, 'DataExecutionPrevention_32BitApplications', 'N', 'N', null, null, '678E06FF8E4B5269BBEDCD5224398617')");

            // "_a" sorts after "_3", so Available follows the 32BitApplications row.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (269, 9, 'DataExecutionPrevention_Available', 'N', 'N', null, null, '6E87CBBBDD4375D0A50200E5BD47F059')");

            // DataExecutionPrevention_Drivers is 'N','N' with no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (270, 9, 'DataExecutionPrevention_Drivers', 'N', 'N', null, null, '5CA6B0E1BF53E6F400C16E203C3301F5')");

            // SupportPolicy ends the DataExecutionPrevention run at ID 271.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (271, 9, 'DataExecutionPrevention_SupportPolicy', 'N', 'N', null, null, '1B0A4B526FC5EA876C7F257426441F1D')");

            // Debug is unique to class 9 and stored as a plain literal.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (272, 9, 'Debug', 'N', 'N', null, null, '911613A5780412C05FE59949698DC87A')");

            // Description in class 9 is 'N','N', though Caption at ID 260 is both default and
            // always gathered.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (273, 9, 'Description', 'N', 'N', null, null, 'F7FD2B2A369C1014F7E4343C87AA6777')");

            // Distributed is 'N','N' and lands at list index 274.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (274, 9, 'Distributed', 'N', 'N', null, null, 'A969DE4DDBF4CD00105DAD849D30D9FA')");

            // EncryptionLevel is unique to class 9. Class 2 has EncryptionMethod at ID 41.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (275, 9, 'EncryptionLevel', 'N', 'N', null, null, '085BA4548C311C455881CBB281F03449')");

            // ForegroundApplicationBoost has no fallback and both flags 'N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (276, 9, 'ForegroundApplicationBoost', 'N', 'N', null, null, 'D7AFEA4B1AF47373957C4F26F429EF57')");

            // The first of three Free rows, IDs 277 to 279. None of them reads the registry.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (277, 9, 'FreePhysicalMemory', 'N', 'N', null, null, 'A77A0D8976CE76239B8354EE51DD88CA')");

            // FreeSpaceInPagingFiles sorts between the physical and virtual rows, since "s" falls
            // between "p" and "v".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (278, 9, 'FreeSpaceInPagingFiles', 'N', 'N', null, null, 'D73BB80F0D78E0DEF91BB4593495DB1F')");

            // FreeVirtualMemory ends the Free run, and the InstallDate fallback row follows.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (279, 9, 'FreeVirtualMemory', 'N', 'N', null, null, 'E56A902474AE3B524E26005B07718808')");

            // InstallDate reads a value of the same name under CurrentVersion and is shown by
            // default.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (280, 9, 'InstallDate', 'Y', 'N', {0}, 'InstallDate', '5F4787BB9DED4AB2CBB31AD5FECE4521')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\" }));

            // LargeSystemCache is unique to class 9 and has null fallback columns.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (281, 9, 'LargeSystemCache', 'N', 'N', null, null, 'FDBF60D70F1FF860470CB18450A9BB41')");

            // LastBootUpTime is 'N','N' and lands at list index 282.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (282, 9, 'LastBootUpTime', 'N', 'N', null, null, 'FB7FFBD6C6265719C41886D0624E112B')");

            // LocalDateTime comes before Locale because "locald" sorts before "locale".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (283, 9, 'LocalDateTime', 'N', 'N', null, null, '2A32A7330E9CC672F6D9030C4575638B')");

            // Locale is 'N','N' with no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (284, 9, 'Locale', 'N', 'N', null, null, '8E6373E6D101EDC7250DA28022B6BB88')");

            // Manufacturer is a default row in class 9 but, unlike Organization, reads no registry
            // value.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (285, 9, 'Manufacturer', 'Y', 'N', null, null, '91DB249B8FE9996C70659C1091D146DC')");

            // MaxNumberOfProcesses and MaxProcessMemorySize both begin with Max and are 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (286, 9, 'MaxNumberOfProcesses', 'N', 'N', null, null, '9B20F31DAB51D25400BD308FCAA264E4')");

            // MaxProcessMemorySize sorts after MaxNumberOfProcesses since "n" precedes "p".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (287, 9, 'MaxProcessMemorySize', 'N', 'N', null, null, 'C02B81883AA00E72773279B06B63A1E4')");

            // Name reads ProductName, the same value as Caption at ID 260, but it carries neither
            // flag.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (288, 9, 'Name', 'N', 'N', {0}, 'ProductName', '172171F7CBC439586DEC0939D46AAD04')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\" }));

            // The first of three NumberOf rows, IDs 289 to 291. None of them has a fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (289, 9, 'NumberOfLicensedUsers', 'N', 'N', null, null, '02E7DBFFE8038B2699C262CE410BAB96')");

            // NumberOfProcesses sits between LicensedUsers and Users, since "p" falls between "l"
            // and "u".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (290, 9, 'NumberOfProcesses', 'N', 'N', null, null, '75D3BF072994B491914E41248439AA63')");

            // NumberOfUsers ends the NumberOf run.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (291, 9, 'NumberOfUsers', 'N', 'N', null, null, '002C55818C0D4B556C2BF112A6937DA8')");

            // Organization reads RegisteredOrganization and is shown by default.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (292, 9, 'Organization', 'Y', 'N', {0}, 'RegisteredOrganization', '9AB37BABEA6C18E7F995AD0D21EE80D1')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\" }));

            // OSLanguage opens a run of three OS-prefixed rows, IDs 293 to 295.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (293, 9, 'OSLanguage', 'N', 'N', null, null, '7F1F3C2FC0A253A72C2450AE844E493E')");

            // OSProductSuite is 'N','N' with no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (294, 9, 'OSProductSuite', 'N', 'N', null, null, '89E2108A5F1A171BBA631604BF9C54C1')");

            // OSType ends the OS run. OtherTypeDescription follows because "os" sorts before "ot".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (295, 9, 'OSType', 'N', 'N', null, null, 'FD21753F7BEC689E4B85887574D1A0D5')");

            // OtherTypeDescription is unique to class 9.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (296, 9, 'OtherTypeDescription', 'N', 'N', null, null, 'EA9C307DE7B0773278E8D831D9EB4A68')");

            // PlusProductID and PlusVersionNumber both begin with Plus, and neither reads the
            // registry.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (297, 9, 'PlusProductID', 'N', 'N', null, null, '256D705384781B4756C972BA840EC8D0')");

            // PlusVersionNumber follows PlusProductID since "p" precedes "v".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (298, 9, 'PlusVersionNumber', 'N', 'N', null, null, '9C17DBE582C3CF740345F3B206D8032B')");

            // Primary is 'N','N' and lands at list index 299.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (299, 9, 'Primary', 'N', 'N', null, null, 'EE35995283EFECCB9214D211D1F3C422')");

            // ProductType has no fallback, although Caption and Name read a ProductName value.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (300, 9, 'ProductType', 'N', 'N', null, null, '55D488B8B54007F795C56201C8DA5FF1')");

            // QuantumLength and QuantumType are both 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (301, 9, 'QuantumLength', 'N', 'N', null, null, 'B05D1AA6159170677E39E667D3704138')");

            // QuantumType sorts after QuantumLength since "l" precedes "t".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (302, 9, 'QuantumType', 'N', 'N', null, null, '925C58D7C03FB9198EEE370BF7C89982')");

            // RegisteredUser reads RegisteredOwner, not a value named after the property, and is
            // shown by default.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (303, 9, 'RegisteredUser', 'Y', 'N', {0}, 'RegisteredOwner', '68EC70BF0D80F3A0599C8831695234A4')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\" }));

            // SerialNumber reads ProductId. The value name does not follow from the property name.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (304, 9, 'SerialNumber', 'Y', 'N', {0}, 'ProductId', '6FCE5242F240886A682F145AF60BEE67')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\" }));

            // ServicePackMajorVersion and ServicePackMinorVersion have no fallback, unlike
            // CSDVersion at ID 265.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (305, 9, 'ServicePackMajorVersion', 'N', 'N', null, null, '40268FBCFBD434A20EFAB1EE2FB9907A')");

            // ServicePackMinorVersion follows the major row since "ma" sorts before "mi".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (306, 9, 'ServicePackMinorVersion', 'N', 'N', null, null, '923F998EC1DA75F443B09A84BA36BDB8')");

            // SizeStoredInPagingFiles is 'N','N' and lands at list index 307.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (307, 9, 'SizeStoredInPagingFiles', 'N', 'N', null, null, '2145E19FE5716F9B2096A3D6D2D814EF')");

            // Status keeps both flags 'N' in class 9.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (308, 9, 'Status', 'N', 'N', null, null, '8B11EFDDE92F791FC1F69EA9B257E8E7')");

            // SuiteMask comes before the System rows because "su" sorts before "sy".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (309, 9, 'SuiteMask', 'N', 'N', null, null, '7368F383E6BC7D1D4B8418745A355DDE')");

            // The first of three System rows, IDs 310 to 312.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (310, 9, 'SystemDevice', 'N', 'N', null, null, '9493DED83FA8F4570314041DB69B6E5C')");

            // SystemDirectory has no fallback, though WindowsDirectory at ID 317 reads SystemRoot.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (311, 9, 'SystemDirectory', 'N', 'N', null, null, '777E555B5E1A3C581FDBA7316B841625')");

            // SystemDrive ends the System run.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (312, 9, 'SystemDrive', 'N', 'N', null, null, '9EB8EB3871FBFD785BA47B4EC0170DF6')");

            // The first of three Total rows, IDs 313 to 315, all 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (313, 9, 'TotalSwapSpaceSize', 'N', 'N', null, null, '79342FC06AA2AB9BB264C72AD40FBFB6')");

            // TotalVirtualMemorySize sorts before TotalVisibleMemorySize since "vir" precedes
            // "vis".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (314, 9, 'TotalVirtualMemorySize', 'N', 'N', null, null, '2DE42A858D07DA6BDA080565B4070768')");

            // TotalVisibleMemorySize has no fallback and lands at list index 315.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (315, 9, 'TotalVisibleMemorySize', 'N', 'N', null, null, '63E5EC1BB9DF4B54FCE6A5E538B8B22D')");

            // Version reads CurrentVersion and is shown by default. The WindowsDirectory row after
            // it ends class 9.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (316, 9, 'Version', 'Y', 'N', {0}, 'CurrentVersion', 'B1C5B096F28C201EEB77A03F718EE808')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\" }));

            // WindowsDirectory reads SystemRoot under the same path.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (317, 9, 'WindowsDirectory', 'N', 'N', {0}, 'SystemRoot', 'BE0E232DF75E0F5F9E45534ABE7A769C')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\" }));

            // Class 10 runs from ID 318 to ID 340 and has no registry fallbacks.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (318, 10, 'Capacity', 'Y', 'N', null, null, '55B1F7286532693C23AC4BA6FB3F9EBA')");

            // Caption is a default row in class 10, where 13 of the 23 rows are shown by default.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (319, 10, 'Caption', 'Y', 'N', null, null, '8436149FC536169B145B3F68B4100C24')");

            // CleanerMedia is unique to class 10 and one of its ten non-default rows.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (320, 10, 'CleanerMedia', 'N', 'N', null, null, 'CA87F3E3C88BA51BFFD9678BDD7DC511')");

            // CreationClassName is 'N','N' here, as in every class where it appears.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (321, 10, 'CreationClassName', 'N', 'N', null, null, '678C3EDD9F99D7777B911B4DC78E348B')");

            // Description is shown by default in class 10 but not in class 11 at ID 346.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (322, 10, 'Description', 'Y', 'N', null, null, 'E59DF1DB62983F5D582331607ED06891')");

            // HotSwappable is a default row here, whereas the class-11 HotSwappable at ID 349 is
            // 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (323, 10, 'HotSwappable', 'Y', 'N', null, null, 'BE3126873D152D2F55B4DFCFDE829966')");

            // InstallDate is shown by default in class 10 and has no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (324, 10, 'InstallDate', 'Y', 'N', null, null, '8A3B9B2D276D240D00B64E34A4EB55FC')");

            // Manufacturer is a default row in both class 10 and class 11.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (325, 10, 'Manufacturer', 'Y', 'N', null, null, 'D95D386FF66EB27C44B235E7D8B12375')");

            // MediaDescription is unique to class 10 and shown by default.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (326, 10, 'MediaDescription', 'Y', 'N', null, null, '0EA9AF1312A740AD0E2B04A4A2F2701F')");

            // MediaType is a default row here but 'N','N' in class 6 at ID 164.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (327, 10, 'MediaType', 'Y', 'N', null, null, '7303222C827D0A078C764E92E9360D83')");

            // Model is a default row in class 10, unlike Model in class 11.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (328, 10, 'Model', 'Y', 'N', null, null, 'D62E0274D6534DE57A78E6AE6504D73C')");

            // Name is the only always-gathered row of class 10, and it is also shown by default.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (329, 10, 'Name', 'Y', 'Y', null, null, 'A055A142361216CCA7D1795B7E934ACF')");

            // OtherIdentifyingInfo is 'N','N' here and in class 11 at ID 357.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (330, 10, 'OtherIdentifyingInfo', 'N', 'N', null, null, '9317D199DAA7114F71C83117F86559BB')");

            // PartNumber is 'N','N', likewise in class 11 at ID 358.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (331, 10, 'PartNumber', 'N', 'N', null, null, '181DEA55B4B2987576228E5B8EBD0624')");

            // PoweredOn is a default row in class 10 but not in class 11 at ID 360.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (332, 10, 'PoweredOn', 'Y', 'N', null, null, '8E67C368E3718DD0F73ED8C40E23F8DA')");

            // Removable is a default row here but 'N','N' in class 11 at ID 361.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (333, 10, 'Removable', 'Y', 'N', null, null, 'CBDBC52B4E95020506570F9F291AEE94')");

            // Replaceable is 'N','N' in both class 10 and class 11.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (334, 10, 'Replaceable', 'N', 'N', null, null, '3084F3691E1967DE581705830EE5B63D')");

            // SerialNumber is a default row here. In class 11, at ID 363, it is not.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (335, 10, 'SerialNumber', 'Y', 'N', null, null, '315012C2135383500222C2FA30FEDE3B')");

            // SKU is stored in capitals as written and is 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (336, 10, 'SKU', 'N', 'N', null, null, '311FF65CEE4FB6E85523EBB14812DF03')");

            // Status keeps both flags 'N' in class 10.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (337, 10, 'Status', 'N', 'N', null, null, 'C0DCDEB4C0EEEE9220B094503B0EB006')");

            // Tag also appears in class 11 as ID 367, with the same flags.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (338, 10, 'Tag', 'N', 'N', null, null, '0A93F2C25086551E31EC624BACA48262')");

            // Version has no fallback in class 10 and both flags 'N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (339, 10, 'Version', 'N', 'N', null, null, 'BD3616EA145919123ADAB5B6BAE7FCA8')");

            // The last row of class 10. WriteProtectOn appears in no other class.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (340, 10, 'WriteProtectOn', 'N', 'N', null, null, 'FB6D0B23B14046BADD5705BB5A26AD40')");

            // Class 11 runs from ID 341 to ID 370. DeviceLocator is its only property marked
            // always gathered.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (341, 11, 'BankLabel', 'N', 'N', null, null, '560967D7A0036A704B18CFC03B6EEE57')");

            // Capacity is shown by default in both class 10 and class 11.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (342, 11, 'Capacity', 'Y', 'N', null, null, '4322265598A22443EAEAB523CAF52CD4')");

            // Caption is a default row in class 11 as well.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (343, 11, 'Caption', 'Y', 'N', null, null, '70D9B9B18E63281D81535B9194FE0859')");

            // CreationClassName keeps both flags 'N' in class 11.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (344, 11, 'CreationClassName', 'N', 'N', null, null, '4A958A94299C0DE0BD92769BFF92D860')");

            // DataWidth also appears in class 14 as ID 512, likewise 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (345, 11, 'DataWidth', 'N', 'N', null, null, 'D0ABA69BC17302FD7B984C71BD349EDF')");

            // Description is 'N','N' in class 11, unlike class 10.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (346, 11, 'Description', 'N', 'N', null, null, 'CF888ABD6CFA530CCA75F951325E16C7')");

            // DeviceLocator has the 'Y','Y' combination, both default and always gathered, and no
            // fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (347, 11, 'DeviceLocator', 'Y', 'Y', null, null, '524EFB545487B9B18D459FAD2382F7AB')");

            // FormFactor is unique to class 11 and stored as a plain literal.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (348, 11, 'FormFactor', 'N', 'N', null, null, 'CB45BF75913B8EC0D9223C1B3AAA2A53')");

            // HotSwappable is 'N','N' here but a default row in class 10.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (349, 11, 'HotSwappable', 'N', 'N', null, null, '6D45598A305A07C04591B33B72ACDB0A')");

            // InstallDate is 'N','N' in class 11 with no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (350, 11, 'InstallDate', 'N', 'N', null, null, '3B8CB1EEF1CC60CF1B70F12943397850')");

            // InterleaveDataDepth and InterleavePosition share a prefix and are both 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (351, 11, 'InterleaveDataDepth', 'N', 'N', null, null, '53AE055D9DAF352B7BF20E28D518C189')");

            // InterleavePosition follows InterleaveDataDepth since "d" precedes "p".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (352, 11, 'InterleavePosition', 'N', 'N', null, null, '0DEC7BA3B0F1E84CE52755F1CF030A4F')");

            // Manufacturer is a default row in class 11.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (353, 11, 'Manufacturer', 'Y', 'N', null, null, 'C249AFE92AD1781486A8B5B082FC0352')");

            // MemoryType is unique to class 11 and shown by default.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (354, 11, 'MemoryType', 'Y', 'N', null, null, '35DC515CDA1FF5248BBF280970F40D79')");

            // Model is 'N','N' here, though it is a default row in class 10.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (355, 11, 'Model', 'N', 'N', null, null, 'E61AE76A978DC19B9608FA48AA1E73B4')");

            // Name is 'N','N' here. In class 10 the same name is both default and always gathered.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (356, 11, 'Name', 'N', 'N', null, null, 'B505A8F55B7DAB88A91F28EB3DFF517F')");

            // OtherIdentifyingInfo mirrors ID 330 in class 10, with both flags 'N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (357, 11, 'OtherIdentifyingInfo', 'N', 'N', null, null, '99AADBDA63298C0162CDAA150ADC94FB')");

            // PartNumber mirrors ID 331 in class 10.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (358, 11, 'PartNumber', 'N', 'N', null, null, '9975C0B4B109A684B7C22A499634B0E5')");

            // PositionInRow is unique to class 11 and shown by default.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (359, 11, 'PositionInRow', 'Y', 'N', null, null, '6A04CB58823F3099D1712A0A6C08CA61')");

            // PoweredOn is 'N','N' here, unlike its default counterpart in class 10.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (360, 11, 'PoweredOn', 'N', 'N', null, null, '496A651B2F93C008B691336624ADC1FF')");

            // Removable is 'N','N' here, unlike its default counterpart in class 10.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (361, 11, 'Removable', 'N', 'N', null, null, '6565B3895078CB4CF783AC53B13BAF6E')");

            // Replaceable is 'N','N' in class 11, as in class 10.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (362, 11, 'Replaceable', 'N', 'N', null, null, '8B4A771894F3F3A4C4239B32403D3F17')");

            // SerialNumber is not a default row in class 11.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (363, 11, 'SerialNumber', 'N', 'N', null, null, '9605631271D43331C605EC33D9ED4032')");

            // SKU is 'N','N', matching class 10's SKU at ID 336.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (364, 11, 'SKU', 'N', 'N', null, null, '0A5B25BC60FADE69B1D0DAB116674C6A')");

            // Speed is the last of class 11's seven default rows.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (365, 11, 'Speed', 'Y', 'N', null, null, 'BA836F5FBB1EAED1B2085CD8EFC7B99A')");

            // Status keeps both flags 'N' in class 11.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (366, 11, 'Status', 'N', 'N', null, null, '54CA9E92976E9737877B341B727870DA')");

            // Tag mirrors class 10's Tag at ID 338.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (367, 11, 'Tag', 'N', 'N', null, null, '7EA4364C5D5019EED1A8BF649364F3EB')");

            // TotalWidth pairs by name with DataWidth at ID 345. Both are 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (368, 11, 'TotalWidth', 'N', 'N', null, null, '61995A2C51B3B93E5DB8B3166B431EC8')");

            // TypeDetail is unique to class 11.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (369, 11, 'TypeDetail', 'N', 'N', null, null, '4CDCBDB15F4707DDA249FF3BCB1361E1')");

            // The last row of class 11. Class 12 starts at ID 371.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (370, 11, 'Version', 'N', 'N', null, null, 'E234CF866FAB7F92F5A52B43002967B8')");

            // Class 12 runs from ID 371 to ID 456 and has no registry fallbacks. DeviceID is its
            // only property marked always gathered.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (371, 12, 'Attributes', 'N', 'N', null, null, 'CB89A9F500D755B2C72213A8939EA5C9')");

            // Availability is 'N','N', as in classes 6, 14 and 19.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (372, 12, 'Availability', 'N', 'N', null, null, '782DD0D03022204D0E9F74012ACE9B04')");

            // AvailableJobSheets sorts after Availability because, at the eighth letter, "i"
            // precedes "l".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (373, 12, 'AvailableJobSheets', 'N', 'N', null, null, '13EC707C59FD804EFD0A9821FED1E276')");

            // AveragePagesPerMinute is unique to class 12 and has no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (374, 12, 'AveragePagesPerMinute', 'N', 'N', null, null, 'F1ABD589D5512B452336943C6510B1A5')");

            // Capabilities and CapabilityDescriptions open the C rows of class 12. Both are
            // 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (375, 12, 'Capabilities', 'N', 'N', null, null, 'FF2312E439D718CDE7E730C591268403')");

            // CapabilityDescriptions also appears in class 19 as ID 610.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (376, 12, 'CapabilityDescriptions', 'N', 'N', null, null, 'F311C05D2CEBEF668A927EA4A7537C81')");

            // Caption is the first of class 12's nine default rows.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (377, 12, 'Caption', 'Y', 'N', null, null, 'B164D8AD58AF49C6EB5140775C3B9D5B')");

            // CharSetsSupported is 'N','N' and unique to class 12.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (378, 12, 'CharSetsSupported', 'N', 'N', null, null, 'D51F7CFE55B029BE1A2C1ED20773A09D')");

            // Comment is unique to class 12. Class 20 has a plural Comments at ID 668.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (379, 12, 'Comment', 'N', 'N', null, null, 'C7DACFEC334746F4E45E1637AE3198A0')");

            // ConfigManagerErrorCode keeps the 'N','N' flags it has in class 6.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (380, 12, 'ConfigManagerErrorCode', 'N', 'N', null, null, '3997E79D7674E5673B5AE71AD1885D75')");

            // ConfigManagerUserConfig follows, as it does in each class that has the pair.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (381, 12, 'ConfigManagerUserConfig', 'N', 'N', null, null, '3CF2523863F4653F9397428407BE3D27')");

            // CreationClassName is 'N','N' and lands at list index 382.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (382, 12, 'CreationClassName', 'N', 'N', null, null, 'C4E7BFDD26C2E2A40CF85C8E2AFE63C1')");

            // The first of six Current rows, IDs 383 to 388, all 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (383, 12, 'CurrentCapabilities', 'N', 'N', null, null, '9743616E905AC10274932A2EAE727F7D')");

            // CurrentCharSet pairs by name with CharSetsSupported at ID 378.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (384, 12, 'CurrentCharSet', 'N', 'N', null, null, '93FE6E7995C954F33E58BDFBDFE67D48')");

            // CurrentLanguage mirrors class 1's row at ID 6.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (385, 12, 'CurrentLanguage', 'N', 'N', null, null, '690011697E8EFA0D652F591084AB264F')");

            // CurrentMimeType pairs by name with MimeTypesSupported at ID 423.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (386, 12, 'CurrentMimeType', 'N', 'N', null, null, '8EC81E822F11DBB4E60873849BC1AA1E')");

            // CurrentNaturalLanguage pairs by name with NaturalLanguagesSupported at ID 425.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (387, 12, 'CurrentNaturalLanguage', 'N', 'N', null, null, 'AEEF6264D64D45102650A45CD31040C2')");

            // CurrentPaperType ends the Current run.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (388, 12, 'CurrentPaperType', 'N', 'N', null, null, '6E005DCD6302BAAD16E51D5E3098E296')");

            // Default is an SQL keyword, but as a quoted literal it is stored as plain text. This
            // row is shown by default.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (389, 12, 'Default', 'Y', 'N', null, null, '0771D3B3D1E7C32CB3BC0C52AEC6DDBA')");

            // The first of seven Default-prefixed rows, IDs 390 to 396. None of them has a
            // fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (390, 12, 'DefaultCapabilities', 'N', 'N', null, null, '26513DFCA1A440FC47DFD651F55D036C')");

            // DefaultCopies pairs by name with MaxCopies at ID 420.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (391, 12, 'DefaultCopies', 'N', 'N', null, null, '8E378E9000D2AB1527ED8B4F3ECCF644')");

            // DefaultLanguage is 'N','N' with null fallback columns.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (392, 12, 'DefaultLanguage', 'N', 'N', null, null, '7FAA29E8811E9E7E29991F05C22AD0DE')");

            // DefaultMimeType follows DefaultLanguage since "l" precedes "m".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (393, 12, 'DefaultMimeType', 'N', 'N', null, null, '44BD1DE3576C85F8354DD702E729F630')");

            // DefaultNumberUp pairs by name with MaxNumberUp at ID 421.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (394, 12, 'DefaultNumberUp', 'N', 'N', null, null, '0D31D6AEE479AA6620BB1EB5BE4410C2')");

            // DefaultPaperType is 'N','N' and lands at list index 395.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (395, 12, 'DefaultPaperType', 'N', 'N', null, null, 'A82383413D2A273BB9E8D2DB347161D5')");

            // DefaultPriority ends the Default-prefixed run.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (396, 12, 'DefaultPriority', 'N', 'N', null, null, 'AD498321BD3DD4BE6ABF45BA96229011')");

            // Description is 'N','N' in class 12.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (397, 12, 'Description', 'N', 'N', null, null, 'EBEC1A0062618062D9BBDEA21A53ADAC')");

            // DetectedErrorState pairs by name with ExtendedDetectedErrorState at ID 408.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (398, 12, 'DetectedErrorState', 'N', 'N', null, null, '5A3CFC4538E43347AE60071A102328F4')");

            // DeviceID has the 'Y','Y' combination here, the only class where DeviceID is also
            // shown by default.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (399, 12, 'DeviceID', 'Y', 'Y', null, null, 'CF8EFFE83A328E3984A242E2EFE687DF')");

            // Direct is 'N','N' and unique to class 12.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (400, 12, 'Direct', 'N', 'N', null, null, '9D76A99F8E8777B896162A38A9FFF883')");

            // DoCompleteFirst sorts after Direct since "di" precedes "do".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (401, 12, 'DoCompleteFirst', 'N', 'N', null, null, '62F8AEF78C79882D627B56EEA0074FF9')");

            // DriverName is a default row of class 12 and has no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (402, 12, 'DriverName', 'Y', 'N', null, null, 'BECE54EE22545B0E8900B81AAFA6FC29')");

            // EnableBIDI and EnableDevQueryPrint share a prefix and are both 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (403, 12, 'EnableBIDI', 'N', 'N', null, null, 'B3F1EB5AD2951A5BAB9D0CDDE232B87D')");

            // EnableDevQueryPrint follows EnableBIDI since "b" precedes "d".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (404, 12, 'EnableDevQueryPrint', 'N', 'N', null, null, '2C053B7B57EECBD979A71DB40F3191A1')");

            // ErrorCleared mirrors the row of the same name in class 6.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (405, 12, 'ErrorCleared', 'N', 'N', null, null, 'DF5DF9F12FB863016D70F243849B3736')");

            // ErrorDescription follows ErrorCleared, as in classes 6, 14 and 19.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (406, 12, 'ErrorDescription', 'N', 'N', null, null, '619CF84C2E2F11A86A178FFF03A3CC99')");

            // ErrorInformation is unique to class 12.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (407, 12, 'ErrorInformation', 'N', 'N', null, null, '41EEECF79D2252DA240D8791DEB901DF')");

            // ExtendedDetectedErrorState is 'N','N' and lands at list index 408.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (408, 12, 'ExtendedDetectedErrorState', 'N', 'N', null, null, 'A73D9FB2614F6978E7D02F7721929339')");

            // ExtendedPrinterStatus pairs by name with PrinterStatus at ID 436.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (409, 12, 'ExtendedPrinterStatus', 'N', 'N', null, null, '75DCC6A1F5427CBB0F20D6025F3AB1BA')");

            // Hidden mirrors class 2's Hidden at ID 49.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (410, 12, 'Hidden', 'N', 'N', null, null, 'FBC87B0AF63BFB4C9C0B5641BE5AC627')");

            // HorizontalResolution pairs with VerticalResolution at ID 455. Both are 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (411, 12, 'HorizontalResolution', 'N', 'N', null, null, '4FE36D98ABC65FD5C9191535E77D3D54')");

            // InstallDate is 'N','N' in class 12 without a fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (412, 12, 'InstallDate', 'N', 'N', null, null, '43F86ECC48DB1B49CFCA6C613E6187D2')");

            // JobCountSinceLastReset is unique to class 12.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (413, 12, 'JobCountSinceLastReset', 'N', 'N', null, null, 'E9572CC3804130E43347BC0078C7C6CD')");

            // KeepPrintedJobs is 'N','N' with null fallback columns.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (414, 12, 'KeepPrintedJobs', 'N', 'N', null, null, '8B6F3F926A8A78C00B19F6BF7230E23B')");

            // LanguagesSupported sorts before LastErrorCode since "lan" precedes "las".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (415, 12, 'LanguagesSupported', 'N', 'N', null, null, '55B594390F291C0EA4A9C6282ABA802B')");

            // LastErrorCode keeps the 'N','N' flags it has in class 6.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (416, 12, 'LastErrorCode', 'N', 'N', null, null, '528BDFD843D995A49A20D72F10205AA8')");

            // Local is a default row of class 12, and Network at ID 426 is too.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (417, 12, 'Local', 'Y', 'N', null, null, 'F2404BEA304985E73D1C0B5011C2EDCE')");

            // Location follows Local since "local" is a prefix of "location".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (418, 12, 'Location', 'N', 'N', null, null, '294023C056C15DB653B3069D6DB94544')");

            // MarkingTechnology is unique to class 12.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (419, 12, 'MarkingTechnology', 'N', 'N', null, null, 'F2005B2BB432C1FAA80AFC9B4D8030A2')");

            // MaxCopies pairs with DefaultCopies at ID 391.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (420, 12, 'MaxCopies', 'N', 'N', null, null, 'A72A938F580B0F009B7F60FFC83AE620')");

            // MaxNumberUp pairs with DefaultNumberUp at ID 394.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (421, 12, 'MaxNumberUp', 'N', 'N', null, null, '97700DDE8D272A9ECB15EF6C3EE19EF9')");

            // MaxSizeSupported is 'N','N' and lands at list index 422.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (422, 12, 'MaxSizeSupported', 'N', 'N', null, null, '4307CB772CF5814D7109D58DCE619D9E')");

            // MimeTypesSupported follows the Max rows since "ma" precedes "mi".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (423, 12, 'MimeTypesSupported', 'N', 'N', null, null, '28770F16E60CCC5FB9CE9C26E6D7B244')");

            // Name is 'N','N' in class 12. DeviceID is the row of this class that is always
            // gathered.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (424, 12, 'Name', 'N', 'N', null, null, '2F7C740280A3FB210272CB1E9086C586')");

            // NaturalLanguagesSupported is unique to class 12.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (425, 12, 'NaturalLanguagesSupported', 'N', 'N', null, null, '7050D77F0A6CF92EE6A935CA76FA63E1')");

            // Network is a default row of class 12, like Local at ID 417.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (426, 12, 'Network', 'Y', 'N', null, null, '24DFD3E82427E1A5D7307A4681DDB7FA')");

            // PaperSizesSupported and PaperTypesAvailable share a prefix and are 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (427, 12, 'PaperSizesSupported', 'N', 'N', null, null, '9392D19D2ABC561A0E7B786A1FFBFD1C')");

            // PaperTypesAvailable follows PaperSizesSupported since "s" precedes "t".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (428, 12, 'PaperTypesAvailable', 'N', 'N', null, null, '899F0CF8DEA2C99BCBDC1369F2E44D51')");

            // Parameters comes before PNPDeviceID because "pa" sorts before "pn".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (429, 12, 'Parameters', 'N', 'N', null, null, '2CC25F068043137677EC5930AFF0AF14')");

            // PNPDeviceID keeps the 'N','N' flags it has in class 6.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (430, 12, 'PNPDeviceID', 'N', 'N', null, null, '6E9583DA618D1593E020FD0DAC1FF62F')");

            // PortName follows PNPDeviceID since "pn" sorts before "po".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (431, 12, 'PortName', 'N', 'N', null, null, '63ABE595C2D304D3E1DE1CCE20E5D028')");

            // PowerManagementCapabilities is 'N','N' here, as in every class that has it.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (432, 12, 'PowerManagementCapabilities', 'N', 'N', null, null, '255E25674A7D4F40BC932D6E3D1A03BF')");

            // PowerManagementSupported follows its companion here too.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (433, 12, 'PowerManagementSupported', 'N', 'N', null, null, '9406311887325249E67B2E8CEEE5668C')");

            // PrinterPaperNames is a default row of class 12 and has no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (434, 12, 'PrinterPaperNames', 'Y', 'N', null, null, '41AD74402AC49D5F0E66F61B07DC4777')");

            // PrinterState and PrinterStatus sit together, both 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (435, 12, 'PrinterState', 'N', 'N', null, null, 'D859E5307BCBE90C72473E24CE311176')");

            // PrinterStatus follows PrinterState since "e" precedes "u".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (436, 12, 'PrinterStatus', 'N', 'N', null, null, '915558968BBE7B114EBE32D0FCAE106C')");

            // PrintJobDataType follows the Printer rows because "printj" sorts after "printe".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (437, 12, 'PrintJobDataType', 'N', 'N', null, null, '049C2E1EC42935D7B802972CAF2138DD')");

            // PrintProcessor is 'N','N' and lands at list index 438.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (438, 12, 'PrintProcessor', 'N', 'N', null, null, '5D07C2FD6651267A6294D6C684EB58C0')");

            // Priority also appears in class 13 as ID 483, likewise 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (439, 12, 'Priority', 'N', 'N', null, null, 'A2F2DC261AB23C119C2808409F137F0A')");

            // Published is unique to class 12.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (440, 12, 'Published', 'N', 'N', null, null, '392D500ED59DB43E1B7F24D06C44BA4C')");

            // Queued is 'N','N' with null fallback columns.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (441, 12, 'Queued', 'N', 'N', null, null, '427A3478D959647D8612DE2982058B0D')");

            // RawOnly is unique to class 12.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (442, 12, 'RawOnly', 'N', 'N', null, null, '6243B635C85AA3CF7A87D5250BA6F169')");

            // SeparatorFile is 'N','N' and sorts before ServerName since "sep" precedes "ser".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (443, 12, 'SeparatorFile', 'N', 'N', null, null, '2A9AB43DF2DE4E94980AB7E8E5EEFFE7')");

            // ServerName is unique to class 12.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (444, 12, 'ServerName', 'N', 'N', null, null, 'D31C041A707C18A3D92659816ECB1FF4')");

            // Shared is a default row. ShareName after it is too.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (445, 12, 'Shared', 'Y', 'N', null, null, '277D0080B50A8E394E2693EA5612292F')");

            // ShareName follows Shared because "shared" sorts before "sharen".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (446, 12, 'ShareName', 'Y', 'N', null, null, '7CDA67899756871E0BC121936C99E566')");

            // SpoolEnabled is 'N','N' with no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (447, 12, 'SpoolEnabled', 'N', 'N', null, null, 'EC16DEE1E776E70503583C45FE6DD022')");

            // StartTime pairs by name with UntilTime at ID 454.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (448, 12, 'StartTime', 'N', 'N', null, null, '309F4925BDC089F081C9FE94F64511E0')");

            // Status keeps both flags 'N' in class 12.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (449, 12, 'Status', 'N', 'N', null, null, '3DAA99ACC78A144A3AE19099E05E5C15')");

            // StatusInfo keeps the 'N','N' flags it has in class 6.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (450, 12, 'StatusInfo', 'N', 'N', null, null, 'ED5152AC2AD09D8D719DD92973103574')");

            // SystemCreationClassName is 'N','N' and lands at list index 451.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (451, 12, 'SystemCreationClassName', 'N', 'N', null, null, 'AD20CD07F372CD9505F83340189DE6E3')");

            // SystemName follows SystemCreationClassName, as in each class that has both.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (452, 12, 'SystemName', 'N', 'N', null, null, '144AE59E09ABCF12255EBCB1F4160957')");

            // TimeOfLastReset also appears in class 19 as ID 658.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (453, 12, 'TimeOfLastReset', 'N', 'N', null, null, 'EF9E5055DB1D16067778BFA839D392B2')");

            // UntilTime pairs with StartTime at ID 448.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (454, 12, 'UntilTime', 'N', 'N', null, null, '6A4161FC5495C86D7801A56BF16A8217')");

            // VerticalResolution pairs with HorizontalResolution at ID 411.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (455, 12, 'VerticalResolution', 'N', 'N', null, null, 'B8E5CBAA0B2A2EEE2257EB692236B420')");

            // The last row of class 12. Class 13 starts at ID 457.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (456, 12, 'WorkOffline', 'N', 'N', null, null, '78FF589A50A896F01C89DF299CA58575')");

            // Class 13 runs from ID 457 to ID 501. Name is its only property marked always
            // gathered.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (457, 13, 'Caption', 'Y', 'N', null, null, '3AC067BF4BCE912BCC96BA82C569ECF8')");

            // CommandLine is a default row of class 13 and unique to it.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (458, 13, 'CommandLine', 'Y', 'N', null, null, 'DCACF00AC2111F2F230332C4C6CB15C0')");

            // CreationClassName is 'N','N' in class 13.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (459, 13, 'CreationClassName', 'N', 'N', null, null, '51725F4DF1C82C0EF8C6625C50F5C18C')");

            // CreationDate is shown by default here but not in class 2 at ID 34.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (460, 13, 'CreationDate', 'Y', 'N', null, null, 'F715F12A31905D0864A941A4D5D85CF1')");

            // CSCreationClassName keeps the 'N','N' flags it has in classes 2 and 9.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (461, 13, 'CSCreationClassName', 'N', 'N', null, null, '3BAE67204E633CBC435CDADCD4323A6E')");

            // CSName is 'N','N' in class 13.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (462, 13, 'CSName', 'N', 'N', null, null, 'EA57290819572816D5704A64F44D18E4')");

            // Description is 'N','N' in class 13 with no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (463, 13, 'Description', 'N', 'N', null, null, '5B568E1E802294463AA169B902264BCA')");

            // ExecutablePath is a default row and unique to class 13.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (464, 13, 'ExecutablePath', 'Y', 'N', null, null, '0CBF71109E1F48371D6376A09C4F72D7')");

            // ExecutionState is 'N','N' and sorts after ExecutablePath since "executa" precedes
            // "executi".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (465, 13, 'ExecutionState', 'N', 'N', null, null, 'A9729CFAAF4DA2CA62710DDA5B74E598')");

            // Handle and HandleCount sit together, both 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (466, 13, 'Handle', 'N', 'N', null, null, '04A85B74F03ED6D62868C302F2916ED6')");

            // HandleCount follows Handle because a shorter prefix sorts first.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (467, 13, 'HandleCount', 'N', 'N', null, null, '5E3F57FB1022789FA9EFF633571DE9DC')");

            // InstallDate is 'N','N' in class 13.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (468, 13, 'InstallDate', 'N', 'N', null, null, '17718430687EAD2C43E1649D50ACB379')");

            // KernelModeTime pairs by name with UserModeTime at ID 496.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (469, 13, 'KernelModeTime', 'N', 'N', null, null, 'B1322BAE3D7EC9FBF83EE19AE308A4C3')");

            // MaximumWorkingSetSize pairs with MinimumWorkingSetSize at ID 471.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (470, 13, 'MaximumWorkingSetSize', 'N', 'N', null, null, 'B0478F2DE3840D1BEFB028BD9830DAB0')");

            // MinimumWorkingSetSize follows the Maximum row since "ma" sorts before "mi".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (471, 13, 'MinimumWorkingSetSize', 'N', 'N', null, null, '34DE9E03279050B5F4B413C837E4E557')");

            // Name has the 'Y','Y' combination in class 13 and no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (472, 13, 'Name', 'Y', 'Y', null, null, '64A0D36A726092EFBE75ED6A3B6B4FDA')");

            // OSCreationClassName and OSName share a prefix and are 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (473, 13, 'OSCreationClassName', 'N', 'N', null, null, '039BC051BDEDD56E68B8865F64E28191')");

            // OSName follows OSCreationClassName since "c" precedes "n".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (474, 13, 'OSName', 'N', 'N', null, null, '453F916C52F04F1769E0106D736B42C8')");

            // OtherOperationCount pairs with OtherTransferCount at ID 476.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (475, 13, 'OtherOperationCount', 'N', 'N', null, null, 'C335B11085B54FB04A4CD66794592916')");

            // OtherTransferCount is 'N','N' with null fallback columns.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (476, 13, 'OtherTransferCount', 'N', 'N', null, null, '20C01132B8D5483FF445DAFEFE342A8F')");

            // PageFaults is the first of two Page rows, both 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (477, 13, 'PageFaults', 'N', 'N', null, null, '85767780B368357A999E7330829424E8')");

            // PageFileUsage pairs by name with PeakPageFileUsage at ID 480.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (478, 13, 'PageFileUsage', 'N', 'N', null, null, 'BFBEC899F403F5CEF628317FB93956A2')");

            // ParentProcessId pairs by name with ProcessId at ID 485.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (479, 13, 'ParentProcessId', 'N', 'N', null, null, 'C909715863DE5F4F36286F0BC61C9C53')");

            // PeakPageFileUsage opens a run of three Peak rows, IDs 480 to 482.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (480, 13, 'PeakPageFileUsage', 'N', 'N', null, null, '3B6CFA0216E448142CD0CA0858C235B8')");

            // PeakVirtualSize pairs by name with VirtualSize at ID 497.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (481, 13, 'PeakVirtualSize', 'N', 'N', null, null, '68250221A118865816C1880FFC016A6A')");

            // PeakWorkingSetSize pairs by name with WorkingSetSize at ID 499.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (482, 13, 'PeakWorkingSetSize', 'N', 'N', null, null, '1622CF0FC00A34627D5DC46CC78C6441')");

            // Priority mirrors class 12's row at ID 439.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (483, 13, 'Priority', 'N', 'N', null, null, 'A849F6AE99B2513FA7B6C30A6D27CA14')");

            // PrivatePageCount sorts after Priority since "prio" precedes "priv".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (484, 13, 'PrivatePageCount', 'N', 'N', null, null, '2031F288E47DFBE42F1831E0C06F2F26')");

            // ProcessId also appears in class 16 as ID 570, likewise 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (485, 13, 'ProcessId', 'N', 'N', null, null, 'D06978CDA578A8382FB9A10C1D57218D')");

            // The first of four Quota rows, IDs 486 to 489. None of them has a fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (486, 13, 'QuotaNonPagedPoolUsage', 'N', 'N', null, null, '6F3E7B3F276E6615913B9C6E945BA7FA')");

            // QuotaPagedPoolUsage follows the NonPaged row since "n" precedes "p".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (487, 13, 'QuotaPagedPoolUsage', 'N', 'N', null, null, '836A2A1EDCBE67CC37D041E4848AE304')");

            // QuotaPeakNonPagedPoolUsage is the third of the Quota rows.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (488, 13, 'QuotaPeakNonPagedPoolUsage', 'N', 'N', null, null, 'A353E1DFDA3C4134FC15250B07BD3F99')");

            // QuotaPeakPagedPoolUsage ends the Quota run.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (489, 13, 'QuotaPeakPagedPoolUsage', 'N', 'N', null, null, 'CDF73BB78A2FE25F6BE40E2019A1AAE9')");

            // ReadOperationCount pairs with WriteOperationCount at ID 500.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (490, 13, 'ReadOperationCount', 'N', 'N', null, null, 'FED149779571C094B071A5BDE197DAB4')");

            // ReadTransferCount pairs with WriteTransferCount at ID 501.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (491, 13, 'ReadTransferCount', 'N', 'N', null, null, '678FB52D4FA2FDA3361FBDC19B263AC0')");

            // SessionId is unique to class 13.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (492, 13, 'SessionId', 'N', 'N', null, null, '5EC3272A3176488CCD5FA8CDE45B99F1')");

            // Status keeps both flags 'N' in class 13.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (493, 13, 'Status', 'N', 'N', null, null, 'BB50766C4254FAB54DA9727F6F8BFE92')");

            // TerminationDate is 'N','N' and lands at list index 494.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (494, 13, 'TerminationDate', 'N', 'N', null, null, '80049B1B3C0F62A77281ACB65E915B50')");

            // ThreadCount is unique to class 13.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (495, 13, 'ThreadCount', 'N', 'N', null, null, '3F6349F952DD48556E39AB7A4417A0F5')");

            // UserModeTime pairs with KernelModeTime at ID 469.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (496, 13, 'UserModeTime', 'N', 'N', null, null, 'FBF1073FCCCA0C7B1995C1BED63DD761')");

            // VirtualSize is 'N','N' with no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (497, 13, 'VirtualSize', 'N', 'N', null, null, '1DD51ABAE53D402091366221DB861903')");

            // WindowsVersion is unique to class 13.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (498, 13, 'WindowsVersion', 'N', 'N', null, null, '36D3B2D8B212325B4D0534654850105E')");

            // WorkingSetSize sorts before the Write rows since "wo" precedes "wr".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (499, 13, 'WorkingSetSize', 'N', 'N', null, null, '286CE236AF1578DF18ADA1584E65A187')");

            // WriteOperationCount is the second to last row of class 13.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (500, 13, 'WriteOperationCount', 'N', 'N', null, null, '8328B3A9AFC5719EBB10BF9B0A860801')");

            // The last row of class 13. Class 14 starts at ID 502.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (501, 13, 'WriteTransferCount', 'N', 'N', null, null, 'CF3B94D8976860B98F470998783615EC')");

            // Class 14 runs from ID 502 to ID 545. Its fallbacks use the CentralProcessor key.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (502, 14, 'AddressWidth', 'N', 'N', null, null, '648F98047E31A788C65DEBA20263EFED')");

            // Architecture reads Identifier under the CentralProcessor path. Class 1's Name reads
            // a value of the same name one level higher.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (503, 14, 'Architecture', 'N', 'N', {0}, 'Identifier', '398FE12946E2255D46E74EB37E7A0DB8')", new object[] { @"HARDWARE\DESCRIPTION\System\CentralProcessor\" }));

            // Availability is 'N','N', as in classes 6, 12 and 19.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (504, 14, 'Availability', 'N', 'N', null, null, '302AA94711D72033A615D7E59E897920')");

            // Caption is 'N','N' in class 14 with no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (505, 14, 'Caption', 'N', 'N', null, null, '3F5FBF6B98121AB29CD49FA5A927E0CC')");

            // ConfigManagerErrorCode is 'N','N' in class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (506, 14, 'ConfigManagerErrorCode', 'N', 'N', null, null, '9ED5C23A4BD4FDE216C07A351B29E5D2')");

            // ConfigManagerUserConfig follows, as in the other classes that have the pair.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (507, 14, 'ConfigManagerUserConfig', 'N', 'N', null, null, '2B8F371F35582BE1F5D0C806BA7E2637')");

            // CpuStatus is unique to class 14 and stored as a plain literal.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (508, 14, 'CpuStatus', 'N', 'N', null, null, 'DABD7342AF4CA4F0DD76785FDB94F5DC')");

            // CreationClassName is 'N','N' in class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (509, 14, 'CreationClassName', 'N', 'N', null, null, 'BDBB5A8A9EAA8664FAAC9740239565A2')");

            // CurrentClockSpeed has no fallback, though MaxClockSpeed at ID 526 reads the
            // registry.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (510, 14, 'CurrentClockSpeed', 'N', 'N', null, null, 'E5A33281992EF27E3CB4A882CA393E39')");

            // CurrentVoltage pairs by name with VoltageCaps at ID 545.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (511, 14, 'CurrentVoltage', 'N', 'N', null, null, 'ABE2A81E3949A1A1AC551C9187338B18')");

            // DataWidth mirrors class 11's row at ID 345.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (512, 14, 'DataWidth', 'N', 'N', null, null, '9BBB27A437FCE91A5BE6C32E97D7746C')");

            // Description reads ProcessorNameString, a value name that does not follow from the
            // property name.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (513, 14, 'Description', 'N', 'N', {0}, 'ProcessorNameString', '0EDE77533AC9149A8EC0DC4885FF5F3E')", new object[] { @"HARDWARE\DESCRIPTION\System\CentralProcessor\" }));

            // DeviceID is always gathered but not default in class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (514, 14, 'DeviceID', 'N', 'Y', null, null, 'D7066A58023811FE4BA57C76E490C0F4')");

            // ErrorCleared is 'N','N' in class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (515, 14, 'ErrorCleared', 'N', 'N', null, null, '612E44E4E9FA2F08053E6B786A62E93E')");

            // ErrorDescription follows ErrorCleared here too.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (516, 14, 'ErrorDescription', 'N', 'N', null, null, '4EA2E44A991DC513B19FE2CADF81FF0C')");

            // ExtClock is unique to class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (517, 14, 'ExtClock', 'N', 'N', null, null, '2F172A9F4CC51361D57DC67E450206F9')");

            // Family pairs by name with OtherFamilyDescription at ID 528.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (518, 14, 'Family', 'N', 'N', null, null, '31C69BFD152DC8BA26BC77C26893DDE3')");

            // InstallDate is 'N','N' in class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (519, 14, 'InstallDate', 'N', 'N', null, null, '8997AF275B8E649466870CE2012E4508')");

            // L2CacheSize sorts after InstallDate, and "l2" sorts before "la" since digits come
            // before letters.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (520, 14, 'L2CacheSize', 'N', 'N', null, null, '182CB905411AAC794F715C107E17AF57')");

            // L2CacheSpeed follows L2CacheSize since "si" precedes "sp".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (521, 14, 'L2CacheSpeed', 'N', 'N', null, null, '0463E1D2D39F6534565C16B0B31709D3')");

            // LastErrorCode is 'N','N' in class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (522, 14, 'LastErrorCode', 'N', 'N', null, null, '2DCEB4DF34B969CB60986BEEEDB23EE1')");

            // Level is unique to class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (523, 14, 'Level', 'N', 'N', null, null, 'A6CDDC7C37ECBD49268C8EA0C6D5D6CA')");

            // LoadPercentage is 'N','N' and lands at list index 524.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (524, 14, 'LoadPercentage', 'N', 'N', null, null, '85E6FB45E794D4817C06D4E5362EFE52')");

            // Manufacturer reads VendorIdentifier under the CentralProcessor path and is one of
            // the two default rows of class 14.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (525, 14, 'Manufacturer', 'Y', 'N', {0}, 'VendorIdentifier', '90C6134E6C150BFB510FE88F8A0E8DD2')", new object[] { @"HARDWARE\DESCRIPTION\System\CentralProcessor\" }));

            // The value name ~MHz starts with a tilde. That character sits inside a quoted literal
            // and is stored as written.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (526, 14, 'MaxClockSpeed', 'Y', 'Y', {0}, '~MHz', '0FB703DF26A2D658C2DE24199EA5EF74')", new object[] { @"HARDWARE\DESCRIPTION\System\CentralProcessor\" }));

            // Name is 'N','N' in class 14 and has no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (527, 14, 'Name', 'N', 'N', null, null, '093B9A92A89BB98406DF33B93F938845')");

            // OtherFamilyDescription pairs with Family at ID 518.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (528, 14, 'OtherFamilyDescription', 'N', 'N', null, null, '275FA2E2E05DE71E9BD3DACD056BEC02')");

            // PNPDeviceID is 'N','N' in class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (529, 14, 'PNPDeviceID', 'N', 'N', null, null, 'BC9A60187B58A46F8862FEC95C046B5E')");

            // PowerManagementCapabilities is 'N','N' in class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (530, 14, 'PowerManagementCapabilities', 'N', 'N', null, null, '96E98EDA2B4A09ACFAA2F092009CA42F')");

            // PowerManagementSupported follows its companion here too.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (531, 14, 'PowerManagementSupported', 'N', 'N', null, null, '2EA442476C4A52E45C14921B263CBD08')");

            // ProcessorId and ProcessorType share a prefix and are both 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (532, 14, 'ProcessorId', 'N', 'N', null, null, '18F11C967101733E32B683110878A8DD')");

            // ProcessorType follows ProcessorId since "i" precedes "t".
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (533, 14, 'ProcessorType', 'N', 'N', null, null, '5CE9785352F248CBC677708D5B73F98A')");

            // Revision is unique to class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (534, 14, 'Revision', 'N', 'N', null, null, '4941F4C969DF4F3B6B2FE2866C81BBBD')");

            // Role is singular here. Class 3 has Roles at ID 104.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (535, 14, 'Role', 'N', 'N', null, null, '052EEB503C3F0831B8D71D072F22920B')");

            // SocketDesignation is 'N','N' with no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (536, 14, 'SocketDesignation', 'N', 'N', null, null, '41019E1A0D7824021E968E16854D988F')");

            // Status keeps both flags 'N' in class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (537, 14, 'Status', 'N', 'N', null, null, '709E31143BF8F9F2CDAC4CC5E9625AD9')");

            // StatusInfo is 'N','N' in class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (538, 14, 'StatusInfo', 'N', 'N', null, null, '8C3C78067053AE2537E81A92D66C4591')");

            // Stepping is unique to class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (539, 14, 'Stepping', 'N', 'N', null, null, '3BCF4A9EBF1993F07584556241D33E16')");

            // SystemCreationClassName is 'N','N' in class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (540, 14, 'SystemCreationClassName', 'N', 'N', null, null, 'AC09E75486EB3BC77195DB1E43D26A94')");

            // SystemName follows SystemCreationClassName here too.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (541, 14, 'SystemName', 'N', 'N', null, null, '6DE705C747EB704D019BF8DC84C21E89')");

            // UniqueId is 'N','N' and lands at list index 542.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (542, 14, 'UniqueId', 'N', 'N', null, null, '1847430A17837FE2EF1AD1AA6812B216')");

            // UpgradeMethod is unique to class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (543, 14, 'UpgradeMethod', 'N', 'N', null, null, '7E43E6535C79C87024791161B04DA07C')");

            // Version has no fallback in class 14.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (544, 14, 'Version', 'N', 'N', null, null, 'CAAB48E94A8BCACA5324B384F1891F43')");

            // The last row of class 14. VoltageCaps pairs with CurrentVoltage at ID 511.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (545, 14, 'VoltageCaps', 'N', 'N', null, null, 'C266F90381433419A1A4D55A8B5E5026')");

            // Class 15 runs from ID 546 to ID 556. Its fallbacks use the HotFix path.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (546, 15, 'Caption', 'Y', 'N', {0}, 'Comments', '9E13441192DEEBAF8F29417F4156D27C')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\HotFix\" }));

            // CSName is the only plain row between the two Comments and Fix Description fallback
            // rows.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (547, 15, 'CSName', 'N', 'N', null, null, 'EDF7165B006B21688F1B2208659A3EC1')");

            // Description and FixComments (ID 549) both read the value Fix Description. The name
            // contains a space, which is fine inside the quoted literal.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (548, 15, 'Description', 'Y', 'N', {0}, 'Fix Description', 'C43645B8F830438082C983D3A7111C5A')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\HotFix\" }));

            // FixComments reads the same Fix Description value as ID 548 and is also shown by
            // default.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (549, 15, 'FixComments', 'Y', 'N', {0}, 'Fix Description', 'D762F9890BC75C260FB820FA46715F11')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\HotFix\" }));

            // HotFixID has the 'Y','Y' combination but no fallback, unlike most of its neighbours.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (550, 15, 'HotFixID', 'Y', 'Y', null, null, '6026716F7B4AE27652DAFAB04BCC4C66')");

            // InstallDate is a default row of class 15 but has no fallback, even though
            // InstalledOn beside it reads the registry.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (551, 15, 'InstallDate', 'Y', 'N', null, null, 'CCCBCAF2F99F69695352666EAE5052B4')");

            // The value names Installed By and Installed On contain spaces and differ from the
            // property names InstalledBy and InstalledOn.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (552, 15, 'InstalledBy', 'Y', 'N', {0}, 'Installed By', 'FEFA4DD404CBB5D35BC3C49D430D3976')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\HotFix\" }));

            // InstalledOn reads Installed On under the HotFix path and is shown by default.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (553, 15, 'InstalledOn', 'Y', 'N', {0}, 'Installed On', 'CCFB68163C3E733C6FDF132C76AAC488')", new object[] { @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\HotFix\" }));

            // Name is a default row of class 15 and reads no registry value.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (554, 15, 'Name', 'Y', 'N', null, null, '259BB4D6F86DBDC2C313344F594FBEA8')");

            // ServicePackInEffect is unique to class 15 and shown by default.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (555, 15, 'ServicePackInEffect', 'Y', 'N', null, null, '2CBF55B68B04F1E255BF4184E9ADC7DB')");

            // The last row of class 15, and its only row that is neither default nor a fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (556, 15, 'Status', 'N', 'N', null, null, '57EC86E588E04A4659F7EB488A0AC11B')");

            // Class 16 runs from ID 557 to ID 581. Its fallbacks use the Services path.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (557, 16, 'AcceptPause', 'N', 'N', null, null, 'E84696101DA0D7B9189761AED1C46A00')");

            // AcceptStop pairs with AcceptPause at ID 557. Both are 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (558, 16, 'AcceptStop', 'N', 'N', null, null, '909A1801F2309F14FB8DFE4A089A8E97')");

            // Caption reads DisplayName under the Services path and is shown by default.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (559, 16, 'Caption', 'Y', 'N', {0}, 'DisplayName', '114FB6BB13F71A5DB6C1C8BB637FE8EB')", new object[] { @"SYSTEM\CurrentControlSet\Services\" }));

            // CheckPoint is unique to class 16 and has no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (560, 16, 'CheckPoint', 'N', 'N', null, null, '66AEE0BDA918412B2FDAA62C763936F9')");

            // CreationClassName is 'N','N' in class 16.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (561, 16, 'CreationClassName', 'N', 'N', null, null, 'EEB8D8C87ECA9EFAC338765BAB6ADD0E')");

            // Description reads a value of the same name under the Services path and is shown by
            // default.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (562, 16, 'Description', 'Y', 'N', {0}, 'Description', 'CB6451B67280B206FE08890B226F0FC4')", new object[] { @"SYSTEM\CurrentControlSet\Services\" }));

            // DesktopInteract is a default row of class 16 but reads no registry value.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (563, 16, 'DesktopInteract', 'Y', 'N', null, null, 'C4F882E074FE547C6D20413B420D9516')");

            // DisplayName is shown by default and reads a value of the same name.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (564, 16, 'DisplayName', 'Y', 'N', {0}, 'DisplayName', 'CCF37DB1658760EF070DF85565102B90')", new object[] { @"SYSTEM\CurrentControlSet\Services\" }));

            // ErrorControl is 'N','N' and unique to class 16.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (565, 16, 'ErrorControl', 'N', 'N', null, null, '66C67855B4A61C6AF1655E285FCD77D6')");

            // ExitCode pairs by name with ServiceSpecificExitCode at ID 571.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (566, 16, 'ExitCode', 'N', 'N', null, null, '3AD6FFCAAB5C3A589F055D26B12163A3')");

            // InstallDate is 'N','N' in class 16.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (567, 16, 'InstallDate', 'N', 'N', null, null, '7BC27B39A3264C0853B68CE8E13990AE')");

            // Caption, DisplayName and Name all read DisplayName. Only Name is marked always
            // gathered.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (568, 16, 'Name', 'Y', 'Y', {0}, 'DisplayName', '3D6FBCA8E13002D2B9B6584626929254')", new object[] { @"SYSTEM\CurrentControlSet\Services\" }));

            // PathName reads ImagePath, a value name that does not follow from the property name.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (569, 16, 'PathName', 'Y', 'N', {0}, 'ImagePath', '2AB46D2F9D9FFC60FA75BF853D941D0E')", new object[] { @"SYSTEM\CurrentControlSet\Services\" }));

            // ProcessId mirrors class 13's row at ID 485.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (570, 16, 'ProcessId', 'N', 'N', null, null, '2F78FC1577E7B7A1118A2CC1AB3774FF')");

            // ServiceSpecificExitCode is 'N','N' with no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (571, 16, 'ServiceSpecificExitCode', 'N', 'N', null, null, '4A93844E622C6938AF1341FB766E561E')");

            // ServiceType reads the value Type under the Services path. It carries neither flag.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (572, 16, 'ServiceType', 'N', 'N', {0}, 'Type', '62E634B7000AAB7B4B5B66439E1898BF')", new object[] { @"SYSTEM\CurrentControlSet\Services\" }));

            // Started is a default row but reads no registry value.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (573, 16, 'Started', 'Y', 'N', null, null, 'C5573313702101886F673BD9B1A43E6F')");

            // StartMode reads the value Start, and ServiceType (ID 572) reads the value Type.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (574, 16, 'StartMode', 'Y', 'N', {0}, 'Start', '58D0F041F66564A60304B945DBAF33AF')", new object[] { @"SYSTEM\CurrentControlSet\Services\" }));

            // StartName is shown by default and has no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (575, 16, 'StartName', 'Y', 'N', null, null, '6D0800B86CA1908B0DA05FDCDF8758E2')");

            // State is a default row of class 16. It is the last of the ten.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (576, 16, 'State', 'Y', 'N', null, null, '59A9B3FB240262E56BCDAFD54801B45D')");

            // Status keeps both flags 'N' in class 16.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (577, 16, 'Status', 'N', 'N', null, null, '43566259A5FC7934E512C1210C3BEF2F')");

            // SystemCreationClassName is 'N','N' in class 16.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (578, 16, 'SystemCreationClassName', 'N', 'N', null, null, '8C0AC02DADC7BF6E434D6F88FCCED5C4')");

            // SystemName follows SystemCreationClassName here too.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (579, 16, 'SystemName', 'N', 'N', null, null, 'FF7A3CD68231FFF0A05B250B069F2E06')");

            // TagId is unique to class 16.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (580, 16, 'TagId', 'N', 'N', null, null, '3E7D25487F3B436642319420902D9256')");

            // The last row of class 16. Class 17 starts at ID 582.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (581, 16, 'WaitHint', 'N', 'N', null, null, '8D0AB4F285574DAF71EA361BB18DF3ED')");

            // Class 17 runs from ID 582 to ID 591 and has no registry fallbacks.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (582, 17, 'AccessMask', 'N', 'N', null, null, 'F6309E42ABD6B2F4CBAB3377C033802B')");

            // AllowMaximum pairs by name with MaximumAllowed at ID 587.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (583, 17, 'AllowMaximum', 'N', 'N', null, null, '2E60303C6438EB6E0961FB48CBE053AB')");

            // Caption is one of class 17's four default rows.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (584, 17, 'Caption', 'Y', 'N', null, null, 'F9B26BF3273B0CE7AE1C5B59684255E5')");

            // Description is shown by default in class 17.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (585, 17, 'Description', 'Y', 'N', null, null, '7800BABFEE2BEF240BB84E0CD9B0EFBA')");

            // InstallDate is 'N','N' in class 17.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (586, 17, 'InstallDate', 'N', 'N', null, null, '26BF369C221E990A2E3FB66E2BE32617')");

            // MaximumAllowed pairs with AllowMaximum at ID 583.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (587, 17, 'MaximumAllowed', 'N', 'N', null, null, 'F28E356B68F3C47B04486C0B46C82482')");

            // Name has the 'Y','Y' combination in class 17.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (588, 17, 'Name', 'Y', 'Y', null, null, 'F164B93696A2BB5AEE7FA6BAFF669064')");

            // Path is a default row here but 'N','N' in class 2 at ID 56.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (589, 17, 'Path', 'Y', 'N', null, null, 'CB14A76460A831F5CC103FD972657412')");

            // Status keeps both flags 'N' in class 17.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (590, 17, 'Status', 'N', 'N', null, null, 'DF6336FA8B5D8599900E540CF5DA09E3')");

            // The last row of class 17. Type is stored as a quoted name.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (591, 17, 'Type', 'N', 'N', null, null, 'BC48274E8F0942EF113E02731A0F65CC')");

            // Class 18 runs from ID 592 to ID 604. Its fallbacks use the Uninstall path.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (592, 18, 'Accesses', 'Y', 'N', null, null, '79C6085E2936C003CC6619062E408F07')");

            // Attributes also appears in class 12 as ID 371, likewise 'N','N'.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (593, 18, 'Attributes', 'N', 'N', null, null, '1B42E2FAE90FC0DFF1DC8F003126E6C3')");

            // Caption is 'N','N' in class 18.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (594, 18, 'Caption', 'N', 'N', null, null, 'D019236CD18C84DCD4B5DDFBA4EC5ADA')");

            // Description reads Comments under the Uninstall path, the same value name that class
            // 15 reads under HotFix.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (595, 18, 'Description', 'N', 'N', {0}, 'Comments', '0F0FC361BABFE93A9E23560948DEB46A')", new object[] { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" }));

            // IdentifyingNumber is unique to class 18.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (596, 18, 'IdentifyingNumber', 'N', 'N', null, null, 'A5315C81AFA9EF4548FE5506055AF84B')");

            // InstallDate reads a same-named value under the Uninstall path and is a default row.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (597, 18, 'InstallDate', 'Y', 'N', {0}, 'InstallDate', '69A590D0F42486A924AE956835509F5D')", new object[] { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" }));

            // InstallState is 'N','N' with no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (598, 18, 'InstallState', 'N', 'N', null, null, 'EE273A8FDF86C7DC519E124BED3CC26F')");

            // LastUse is a default row of class 18 but has no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (599, 18, 'LastUse', 'Y', 'N', null, null, 'F4250F7D3C9BAB5D778E77FEFAB669E4')");

            // Name reads DisplayName under the Uninstall path, as class 20's DisplayName row does.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (600, 18, 'Name', 'N', 'N', {0}, 'DisplayName', '97577F2DFFEC8365CB54CB524DD8E5A7')", new object[] { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" }));

            // ProductName reads the same DisplayName value as Name (ID 600). Only ProductName is
            // always gathered.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (601, 18, 'ProductName', 'N', 'Y', {0}, 'DisplayName', '5AA3B1C93E3FA1F7B62A5EC7AE0B6EC1')", new object[] { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" }));

            // Status keeps both flags 'N' in class 18.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (602, 18, 'Status', 'N', 'N', null, null, 'AC105D6BCABDCD2A6EA54156F8BA71C6')");

            // Vendor reads Publisher under the Uninstall path, as class 20's Publisher row does.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (603, 18, 'Vendor', 'N', 'N', {0}, 'Publisher', '2C21911E300D926B1B2DFD8872BF1063')", new object[] { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" }));

            // The last row of class 18. Version reads a same-named value under the Uninstall path.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (604, 18, 'Version', 'N', 'N', {0}, 'Version', 'ABD77A37BB33E7E761D019A48152FAA1')", new object[] { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" }));

            // Class 19 runs from ID 605 to ID 663.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (605, 19, 'AcceleratorCapabilities', 'N', 'N', null, null, '110352DECE1897BA68093CE019F34720')");

            // AdapterCompatibility opens a run of three Adapter rows, IDs 606 to 608.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (606, 19, 'AdapterCompatibility', 'N', 'N', null, null, '33E8037B640F0BD4FDBF6874A21F08E9')");

            // AdapterDACType is 'N','N' with no fallback.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (607, 19, 'AdapterDACType', 'N', 'N', null, null, '88197A5F9C1967148C5E3C458360DFF9')");

            // AdapterRAM ends the Adapter run.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (608, 19, 'AdapterRAM', 'N', 'N', null, null, '23BCD2BA641C018E5BFFDFC8C8C51D15')");

            // Availability is 'N','N' in class 19.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (609, 19, 'Availability', 'N', 'N', null, null, '8E6BD49BB542B46553095AA663BD4428')");

            // CapabilityDescriptions mirrors class 12's row at ID 376.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (610, 19, 'CapabilityDescriptions', 'N', 'N', null, null, 'F2A4864C6B5AD339C2F7834A4DB4A342')");

            // Caption reads DeviceDescription under the Control\Video path and is shown by
            // default.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (611, 19, 'Caption', 'Y', 'N', {0}, 'DeviceDescription', '1964C5A18B3580AF92F73D87D0E53E98')", new object[] { @"SYSTEM\CurrentControlSet\Control\Video\" }));

            // ColorTableEntries is unique to class 19.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (612, 19, 'ColorTableEntries', 'N', 'N', null, null, '036D14EE05CAB00EB151418633D9F4DC')");

            // ConfigManagerErrorCode is 'N','N' in class 19.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (613, 19, 'ConfigManagerErrorCode', 'N', 'N', null, null, 'AF729FA9F28FB6FD902C5BA000DBD83D')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (614, 19, 'ConfigManagerUserConfig', 'N', 'N', null, null, 'BD0AD108BED5DFA617AB22F21D05BBBE')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (615, 19, 'CreationClassName', 'N', 'N', null, null, '8D185452311E01085EA02BEBC758D7D0')");

            // This path has a different root from the SYSTEM-rooted Control\Video path used by
            // Caption and Description in this class. The three DefaultSettings values share this
            // one path.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (616, 19, 'CurrentBitsPerPixel', 'N', 'N', {0}, 'DefaultSettings.BitsPerPel', '556BDA1ABC8187C9EF3D8BDF0B045D8A')", new object[] { @"CurrentControlSet\Hardware Profiles\Current\System\CurrentControlSet\Control\VIDEO\" }));

            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (617, 19, 'CurrentHorizontalResolution', 'N', 'N', {0}, 'DefaultSettings.XResolution', '7A10002B757BE6B52BE3A9DF103964AF')", new object[] { @"CurrentControlSet\Hardware Profiles\Current\System\CurrentControlSet\Control\VIDEO\" }));

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (618, 19, 'CurrentNumberOfColors', 'N', 'N', null, null, 'B7D983374F1CB0C9BCF63D9896193406')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (619, 19, 'CurrentNumberOfColumns', 'N', 'N', null, null, '2AF434A73E467292A3BA3F31182D555E')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (620, 19, 'CurrentNumberOfRows', 'N', 'N', null, null, '5078D11B63604075C67E953914C8D659')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (621, 19, 'CurrentRefreshRate', 'N', 'N', null, null, '5B7073D1848D85CFC4BF9D3B5F45F233')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (622, 19, 'CurrentScanMode', 'N', 'N', null, null, '9A08D78128277217615DBDAB8C4340B9')");

            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (623, 19, 'CurrentVerticalResolution', 'N', 'N', {0}, 'DefaultSettings.YResolution', '9F71F02DD25D1BA6300FEC98005C26CA')", new object[] { @"CurrentControlSet\Hardware Profiles\Current\System\CurrentControlSet\Control\VIDEO\" }));

            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (624, 19, 'Description', 'N', 'N', {0}, 'DeviceDescription', 'E8F2DD4CB2703F993AD5FDAEBF53B54A')", new object[] { @"SYSTEM\CurrentControlSet\Control\Video\" }));

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (625, 19, 'DeviceID', 'N', 'Y', null, null, 'F526E5740B2CA6AB7D4D8FB0C7B1CF92')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (626, 19, 'DeviceSpecificPens', 'N', 'N', null, null, 'C81CA09D55DCE184CF1D5C3DEE3D5214')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (627, 19, 'DitherType', 'N', 'N', null, null, 'C24D5B18A91E1E572698979DE61B17F2')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (628, 19, 'DriverDate', 'N', 'N', null, null, '98E0A65ED7D027151AD0CD31BDEB42BE')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (629, 19, 'DriverVersion', 'Y', 'N', null, null, 'E3360ADB17F4F509260F0833AA613E01')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (630, 19, 'ErrorCleared', 'N', 'N', null, null, '499BAEB25344A2EE8BBC539F99C68407')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (631, 19, 'ErrorDescription', 'N', 'N', null, null, '97366CBF02A38D11C3BE46EDEADB4306')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (632, 19, 'ICMIntent', 'N', 'N', null, null, '2B3FC9B119239C249DC3C1D80016FC48')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (633, 19, 'ICMMethod', 'N', 'N', null, null, '28E70DFCA165F453CC79290535F01F75')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (634, 19, 'InfFilename', 'N', 'N', null, null, '4D5717D783C118C4A33D290933C2491C')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (635, 19, 'InfSection', 'N', 'N', null, null, '2CB2AC590D21FC314B318EFF784D0540')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (636, 19, 'InstallDate', 'N', 'N', null, null, '6C13C53A3757B0C13C83BFDAC77BB905')");

            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (637, 19, 'InstalledDisplayDrivers', 'N', 'N', {0}, 'InstalledDisplayDrivers', 'D1C0747A704BCA5CBB2BF357C528B35C')", new object[] { @"SYSTEM\CurrentControlSet\Control\Video\" }));

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (638, 19, 'LastErrorCode', 'N', 'N', null, null, 'CC1C5AA0EA3AAB5669C7DD7698DDD48F')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (639, 19, 'MaxMemorySupported', 'N', 'N', null, null, '7E7111E76FA95556EDAB0ADC91FC62B4')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (640, 19, 'MaxNumberControlled', 'N', 'N', null, null, 'A771FBA225E76E0DBD0DB68BF486C7D9')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (641, 19, 'MaxRefreshRate', 'N', 'N', null, null, 'BD3AF396D674D52886C3EF26AC8E9A51')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (642, 19, 'MinRefreshRate', 'N', 'N', null, null, '9851DDDE06B28C24980ADB2E01C15B71')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (643, 19, 'Monochrome', 'N', 'N', null, null, 'F77A36FAC86A224C08A15CB407C7CB23')");

            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (644, 19, 'Name', 'N', 'N', {0}, 'DeviceDescription', 'D33619BB87DBDDFBE5977EFCC66E8079')", new object[] { @"SYSTEM\CurrentControlSet\Control\Video\" }));

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (645, 19, 'NumberOfColorPlanes', 'N', 'N', null, null, '70B82B4F0DA0F35E51B664315F093B80')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (646, 19, 'NumberOfVideoPages', 'N', 'N', null, null, '84DAEE1FB93213CA70C52AAEA4FB2EC7')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (647, 19, 'PNPDeviceID', 'N', 'N', null, null, 'B6549AFAC809F9FF0FAF6955EC9BEDD0')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (648, 19, 'PowerManagementCapabilities', 'N', 'N', null, null, '7D76A80868B549652C7898A03685595C')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (649, 19, 'PowerManagementSupported', 'N', 'N', null, null, '99D8972D0F7DE1CBDC06BD9CD13DB702')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (650, 19, 'ProtocolSupported', 'N', 'N', null, null, '0F430BFAB8EB53A01D874AE38E707192')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (651, 19, 'ReservedSystemPaletteEntries', 'N', 'N', null, null, 'AD559A7E7645DAB74979C5695E7F23DD')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (652, 19, 'SpecificationVersion', 'N', 'N', null, null, '10A0D34CD53D1EDB1B817572008BC7C1')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (653, 19, 'Status', 'N', 'N', null, null, '5EF2F6EE4FE3275375B1A79C2C11784E')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (654, 19, 'StatusInfo', 'N', 'N', null, null, '59796A8760B3D97DFF35F019A50DEF34')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (655, 19, 'SystemCreationClassName', 'N', 'N', null, null, 'A72A512CE04182344E3429EA82B4F3F7')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (656, 19, 'SystemName', 'N', 'N', null, null, 'F3A335166D1A2A968AC105AA3D39FD3B')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (657, 19, 'SystemPaletteEntries', 'N', 'N', null, null, '9BF4BCE290570E5E94A98A1970BB502E')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (658, 19, 'TimeOfLastReset', 'N', 'N', null, null, '01AF397FD56D343BDF03499FC97DD086')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (659, 19, 'VideoArchitecture', 'N', 'N', null, null, '70A1AA7F34C0EF71D0C45FA6C0D0CE27')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (660, 19, 'VideoMemoryType', 'N', 'N', null, null, 'E7EAD31DC34B647B7EEE72AEF464D79C')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (661, 19, 'VideoMode', 'N', 'N', null, null, '4C5D6F10C36C32019D10C716B4BAB9CD')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (662, 19, 'VideoModeDescription', 'N', 'N', null, null, '44E3239B6D8EBACBCF6EB43055A62468')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (663, 19, 'VideoProcessor', 'Y', 'N', null, null, '31BAD2443E07D216E37C12FCB90BA2FE')");

            // Class 20 runs from ID 664 to ID 668. Every property in it has a fallback to the
            // Uninstall path, and the value names match the property names.
            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (664, 20, 'DisplayName', 'Y', 'Y', {0}, 'DisplayName', 'B4F5AC68EBE7903012051B19468A9A21')", new object[] { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" }));

            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (665, 20, 'DisplayVersion', 'Y', 'N', {0}, 'DisplayVersion', '6F78CDA0DE774C255B8DB3B52F25AB41')", new object[] { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" }));

            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (666, 20, 'InstallDate', 'Y', 'N', {0}, 'InstallDate', '81A096F454F8B36D82853DBC05E773AC')", new object[] { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" }));

            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (667, 20, 'Publisher', 'Y', 'N', {0}, 'Publisher', '166C990C9E4086E758A092701F613344')", new object[] { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" }));

            i.Add(iQNetScanServicePlugin.iDB.FormatSQL(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (668, 20, 'Comments', 'Y', 'N', {0}, 'Comments', 'C497E32F4A984239821F7774350E4668')", new object[] { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" }));

            // Class 21 runs from ID 669 to ID 672. Its property names begin with a lowercase
            // letter, unlike every other class. Keep the case exactly, since these names are
            // stored as written.
            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (669, 21, 'companyName', 'Y', 'N', null, null, 'DB08CA083B802430D66DE504CD69D494')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (670, 21, 'displayName', 'Y', 'Y', null, null, '95A7272768249E0211C051E3762BC41A')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (671, 21, 'versionNumber', 'Y', 'N', null, null, 'DEF91B16F66A344C70E00C0EE180539B')");

            i.Add(
                "insert into NS_WMIProperties(ID, WMIClassID, Property, IsDefault, AlwaysGet, RegKey, RegValue, Hash) " +
                "values (672, 21, 'productUptoDate', 'Y', 'N', null, null, '2905BF905695FF887F79BAF6226EDA53')");

            // Returns the full list of 673 statements. It is never empty and never contains a null
            // entry.
            return i;
        }
    }
}
