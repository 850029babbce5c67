-- Datos de referencia que usan los trabajos de la API. Ningún usuario, empresa ni planta.
INSERT INTO pais (id_pais, nombre, nombre_completo, niveles, nivel2, nivel3, nivel4, nivel2p, nivel3p, nivel4p) VALUES
    (1, 'Argentina', 'República Argentina', 3, 'Provincia', 'Municipio', NULL, 'Provincias', 'Municipios', NULL),
    (2, 'España', 'Reino de España', 4, 'Comunidad Autónoma', 'Provincia', 'Municipio', 'Comunidades Autónomas', 'Provincias', 'Municipios');

INSERT INTO region (id_region, id_pais, nombre) VALUES
    (1, 2, 'Cataluña'), (2, 2, 'Andalucía'), (3, 2, 'Comunidad de Madrid');

INSERT INTO provincia (id_provincia, id_pais, id_region, nombre) VALUES
    (1, 1, NULL, 'Buenos Aires'), (2, 1, NULL, 'Córdoba'), (3, 1, NULL, 'Santa Fe'),
    (4, 2, 1, 'Barcelona'), (5, 2, 1, 'Girona'), (6, 2, 2, 'Sevilla'), (7, 2, 2, 'Málaga'), (8, 2, 3, 'Madrid');

INSERT INTO municipio (id_municipio, id_pais, id_provincia, nombre) VALUES
    (1, 1, 1, 'La Plata'), (2, 1, 1, 'Bahía Blanca'), (3, 1, 1, 'General Pueyrredón'),
    (4, 1, 2, 'Córdoba'), (5, 1, 2, 'Río Cuarto'), (6, 1, 2, 'Villa María'),
    (7, 1, 3, 'Rosario'), (8, 1, 3, 'Santa Fe'), (9, 1, 3, 'Rafaela'),
    (10, 2, 4, 'Barcelona'), (11, 2, 4, 'Terrassa'), (12, 2, 5, 'Girona'), (13, 2, 5, 'Figueres'),
    (14, 2, 6, 'Sevilla'), (15, 2, 6, 'Dos Hermanas'), (16, 2, 7, 'Málaga'), (17, 2, 7, 'Marbella'),
    (18, 2, 8, 'Madrid'), (19, 2, 8, 'Getafe');

INSERT INTO alcance (id_alcance, id_pais, nombre, nivel) VALUES
    (1, 1, 'Nacional', 1), (2, 1, 'Regional', 2), (3, 1, 'Provincial', 3), (4, 1, 'Municipal', 4), (5, 1, 'De Otro Tipo', 5), (6, 1, 'Corporativo', 6),
    (7, 2, 'Nacional', 1), (8, 2, 'Regional', 2), (9, 2, 'Provincial', 3), (10, 2, 'Municipal', 4), (11, 2, 'De Otro Tipo', 5), (12, 2, 'Corporativo', 6);

INSERT INTO tipo_norma (id_tipo_norma, id_pais, nombre) VALUES
    (1, 1, 'Ley'), (2, 1, 'Decreto'), (3, 1, 'Resolución'), (4, 1, 'Ordenanza'),
    (5, 2, 'Ley'), (6, 2, 'Real Decreto'), (7, 2, 'Decreto'), (8, 2, 'Ordenanza');

INSERT INTO organismo (id_organismo, id_pais, id_alcance, id_region, id_provincia, id_municipio, nombre, abreviatura) VALUES
    (1, 1, 1, NULL, NULL, NULL, 'Ministerio de Ambiente y Desarrollo Sostenible', 'MAyDS'),
    (2, 1, 1, NULL, NULL, NULL, 'Superintendencia de Riesgos del Trabajo', 'SRT'),
    (3, 1, 3, NULL, 1, NULL, 'Ministerio de Ambiente de la Provincia de Buenos Aires', 'MAPBA'),
    (4, 1, 3, NULL, 2, NULL, 'Secretaría de Ambiente de Córdoba', 'SAC'),
    (5, 1, 4, NULL, 3, 7, 'Municipalidad de Rosario', 'MR'),
    (6, 2, 7, NULL, NULL, NULL, 'Ministerio para la Transición Ecológica', 'MITECO'),
    (7, 2, 8, 1, NULL, NULL, 'Generalitat de Catalunya', 'GENCAT'),
    (8, 2, 10, 3, 8, 18, 'Ayuntamiento de Madrid', 'AM');

INSERT INTO tipo_matriz (id_tipo, nombre, orden, valor_visualizacion) VALUES
    (1, 'Ambiente', 1, 1), (2, 'Seguridad e Higiene', 2, 1), (3, 'Calidad', 3, 1);

INSERT INTO tema (id_tema, id_pais, id_tipo_matriz, nombre, orden) VALUES
    (1, 1, 1, 'Residuos', 1), (2, 1, 1, 'Efluentes líquidos', 2), (3, 1, 1, 'Emisiones gaseosas', 3),
    (4, 1, 2, 'Riesgos del trabajo', 1), (5, 1, 2, 'Protección contra incendios', 2),
    (6, 2, 1, 'Residuos', 1), (7, 2, 1, 'Aguas', 2), (8, 2, 1, 'Atmósfera', 3),
    (9, 2, 2, 'Prevención de riesgos laborales', 1);

INSERT INTO norma_base (id_norma_base, id_pais, id_tipo_norma, id_organismo, id_alcance, id_region, id_provincia, id_municipio, id_tema, nombre, descripcion, archivo) VALUES
    (1, 1, 1, 1, 1, NULL, NULL, NULL, 1, 'Ley 24.051', 'Residuos peligrosos', 1),
    (2, 1, 1, 1, 1, NULL, NULL, NULL, 2, 'Ley 25.675', 'Ley General del Ambiente', 0),
    (3, 1, 1, 3, 3, NULL, 1, NULL, 1, 'Ley 11.720', 'Residuos especiales de la Provincia de Buenos Aires', 1),
    (4, 1, 4, 5, 4, NULL, 3, 7, 2, 'Ordenanza 7.969', 'Vertidos de efluentes en Rosario', 0),
    (5, 1, 1, 2, 1, NULL, NULL, NULL, 4, 'Ley 19.587', 'Higiene y seguridad en el trabajo', 0),
    (6, 2, 5, 6, 7, NULL, NULL, NULL, 6, 'Ley 7/2022', 'Residuos y suelos contaminados para una economía circular', 1),
    (7, 2, 7, 7, 8, 1, NULL, NULL, 6, 'Decreto Legislativo 1/2009', 'Texto refundido de la ley reguladora de los residuos de Cataluña', 0),
    (8, 2, 5, 6, 7, NULL, NULL, NULL, 9, 'Ley 31/1995', 'Prevención de riesgos laborales', 0);

INSERT INTO obligacion_base (id_obligacion, id_norma_base, obligacion) VALUES
    (1, 1, 'Inscribirse en el Registro Nacional de Generadores de Residuos Peligrosos'),
    (2, 1, 'Entregar los residuos peligrosos a transportistas habilitados con manifiesto'),
    (3, 2, 'Contratar el seguro ambiental obligatorio'),
    (4, 3, 'Presentar la declaración jurada anual de residuos especiales'),
    (5, 3, 'Tramitar el certificado de habilitación especial'),
    (6, 4, 'Solicitar el permiso de vuelco de efluentes'),
    (7, 5, 'Contar con un servicio de higiene y seguridad'),
    (8, 6, 'Llevar el archivo cronológico de residuos'),
    (9, 6, 'Presentar la memoria anual de residuos'),
    (10, 7, 'Inscribirse en el registro de productores de residuos de Cataluña'),
    (11, 8, 'Realizar la evaluación de riesgos laborales');

-- Las secuencias siguen a los ids dados arriba.
SELECT setval(pg_get_serial_sequence('pais', 'id_pais'), (SELECT max(id_pais) FROM pais));
SELECT setval(pg_get_serial_sequence('region', 'id_region'), (SELECT max(id_region) FROM region));
SELECT setval(pg_get_serial_sequence('provincia', 'id_provincia'), (SELECT max(id_provincia) FROM provincia));
SELECT setval(pg_get_serial_sequence('municipio', 'id_municipio'), (SELECT max(id_municipio) FROM municipio));
SELECT setval(pg_get_serial_sequence('alcance', 'id_alcance'), (SELECT max(id_alcance) FROM alcance));
SELECT setval(pg_get_serial_sequence('tipo_norma', 'id_tipo_norma'), (SELECT max(id_tipo_norma) FROM tipo_norma));
SELECT setval(pg_get_serial_sequence('organismo', 'id_organismo'), (SELECT max(id_organismo) FROM organismo));
SELECT setval(pg_get_serial_sequence('tipo_matriz', 'id_tipo'), (SELECT max(id_tipo) FROM tipo_matriz));
SELECT setval(pg_get_serial_sequence('tema', 'id_tema'), (SELECT max(id_tema) FROM tema));
SELECT setval(pg_get_serial_sequence('norma_base', 'id_norma_base'), (SELECT max(id_norma_base) FROM norma_base));
SELECT setval(pg_get_serial_sequence('obligacion_base', 'id_obligacion'), (SELECT max(id_obligacion) FROM obligacion_base));
