# Rebuilds the shipped SQLite files Eval.cfg and System from Eval.cfg.sql and System.sql.
import os, sqlite3

here = os.path.dirname(os.path.abspath(__file__))
for name in ("Eval.cfg", "System"):
    path = os.path.join(here, name)
    if os.path.exists(path):
        os.remove(path)
    db = sqlite3.connect(path)
    with open(path + ".sql") as sql:
        db.executescript(sql.read())
    db.close()
