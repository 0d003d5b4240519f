INSERT INTO NS_Software (ID, Name, SoftwareCategoryID) VALUES
(1, 'Adobe Reader 9', 3),
(2, 'Microsoft Office Professional Edition 2003', 1),
(3, 'Mozilla Firefox (3.0.10)', 3),
(4, 'WinZip 11.2', 2),
(5, 'Java(TM) 6 Update 13', 3),
(6, 'Skype 4.0', 3),
(7, 'uTorrent', 3),
(8, 'LimeWire 5.1.2', 3),
(9, 'Microsoft Windows XP Professional', 1),
(10, 'Symantec AntiVirus', 1);
