// AlbeRo is SollaVik's name for the suite's translation class.
global using AlbeRo = Melmeren.BamSprache;
