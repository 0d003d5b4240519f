INSERT INTO NS_RiskMembers (SoftwareID, RiskType) VALUES
(6, 1),
(7, 2),
(8, 2),
(10, 3);
