// The case-file server stand-in (src/Tordaza/BowTieXP/BowTieServer) is used unqualified in the forms that talk to it.
global using Tordaza.BowTieXP.BowTieServer;
