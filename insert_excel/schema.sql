-- The tables and columns of the inventory database that the program reads and writes.
CREATE TABLE Admin (login TEXT);

CREATE TABLE Products (
  p_num INTEGER PRIMARY KEY AUTOINCREMENT,
  pcode TEXT, pname TEXT, pstandard TEXT, pdstandard TEXT, punit TEXT,
  pright_unit INTEGER, pstock_price INTEGER, psale_price INTEGER, pretail_price INTEGER,
  pbacode TEXT, pinfo TEXT,
  c_num INTEGER, t_num INTEGER, prate_option INTEGER, prate REAL
);

CREATE TABLE Office (
  use_type TEXT, commision INTEGER,
  ocode TEXT, onames TEXT, otype INTEGER, ophone TEXT, ocellphone TEXT, ofax TEXT,
  oemail TEXT, ohomepage TEXT, zipcode TEXT, oaddress1 TEXT, oaddress2 TEXT,
  onamed TEXT, oname TEXT, oserial TEXT, ooption1 TEXT, ooption2 TEXT, obacode TEXT, memos TEXT,
  olimit_price INTEGER, u_num INTEGER, tcate_use INTEGER
);

CREATE TABLE BuySell_products (
  p_num INTEGER, atype INTEGER, bsdate TEXT, stock_price INTEGER,
  remain_unit INTEGER, unit INTEGER, unit_price INTEGER
);
