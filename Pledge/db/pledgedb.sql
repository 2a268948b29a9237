-- Tables and procedure of the pledge database; run into an existing database:
--   mysql pledgedb < Pledge/db/pledgedb.sql

CREATE TABLE IF NOT EXISTS pledgers (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(100) NOT NULL,
  weeklyAmount INT NULL,
  qbname VARCHAR(100) NULL
);

-- A donor's envelope number in a year.
CREATE TABLE IF NOT EXISTS envelopes (
  pledgerId INT NOT NULL,
  envelopeNum INT NOT NULL,
  year INT NOT NULL,
  PRIMARY KEY (pledgerId, year)
);

-- checkno is -1 for cash; qbtrans is 0 until the donation is sent to the accounting program.
CREATE TABLE IF NOT EXISTS pledgedonations (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `date` DATE NOT NULL,
  amount INT NOT NULL,
  pledger INT NOT NULL,
  year INT NOT NULL,
  checkno INT NOT NULL DEFAULT -1,
  qbtrans INT NOT NULL DEFAULT 0
);

-- One row per donor holding an envelope in the year: envelopeNum, name, weeklyAmount, total.
-- The rows pass through a table of INT columns so that the total reaches the program as an
-- int, where SUM alone gives DECIMAL.
DROP PROCEDURE IF EXISTS ListDonorTotals;
DELIMITER //
CREATE PROCEDURE ListDonorTotals(IN yr INT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS donortotals;
  CREATE TEMPORARY TABLE donortotals (envelopeNum INT, name VARCHAR(100), weeklyAmount INT, total INT);
  INSERT INTO donortotals
    SELECT envelopes.envelopeNum, pledgers.name, pledgers.weeklyAmount,
      (SELECT SUM(amount) FROM pledgedonations
        WHERE pledgedonations.pledger = pledgers.id AND pledgedonations.year = yr)
    FROM pledgers, envelopes
    WHERE envelopes.pledgerId = pledgers.id AND envelopes.year = yr;
  SELECT envelopeNum, name, weeklyAmount, total FROM donortotals;
END //
DELIMITER ;
