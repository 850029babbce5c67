-- Base de datos de Matrices Pro (PostgreSQL). Las columnas usan id_xxx para no chocar con los parámetros
-- de los procedimientos (IDXxx), que llegan por nombre desde el stand-in de SQL Server.

-- Datos de referencia
CREATE TABLE pais (
    id_pais serial PRIMARY KEY,
    nombre text NOT NULL UNIQUE,
    nombre_completo text NOT NULL,
    niveles int NOT NULL CHECK (niveles IN (3, 4)),
    nivel2 text NOT NULL, nivel3 text NOT NULL, nivel4 text,
    nivel2p text NOT NULL, nivel3p text NOT NULL, nivel4p text
);
CREATE TABLE region (id_region serial PRIMARY KEY, id_pais int NOT NULL REFERENCES pais, nombre text NOT NULL);
CREATE TABLE provincia (
    id_provincia serial PRIMARY KEY,
    id_pais int NOT NULL REFERENCES pais,
    id_region int REFERENCES region,
    nombre text NOT NULL
);
CREATE TABLE municipio (
    id_municipio serial PRIMARY KEY,
    id_pais int NOT NULL REFERENCES pais,
    id_provincia int NOT NULL REFERENCES provincia,
    nombre text NOT NULL
);
CREATE TABLE alcance (id_alcance serial PRIMARY KEY, id_pais int NOT NULL REFERENCES pais, nombre text NOT NULL, nivel int NOT NULL);
CREATE TABLE tipo_norma (id_tipo_norma serial PRIMARY KEY, id_pais int NOT NULL REFERENCES pais, nombre text NOT NULL);
CREATE TABLE organismo (
    id_organismo serial PRIMARY KEY,
    id_pais int NOT NULL REFERENCES pais,
    id_alcance int NOT NULL REFERENCES alcance,
    id_region int REFERENCES region,
    id_provincia int REFERENCES provincia,
    id_municipio int REFERENCES municipio,
    nombre text NOT NULL,
    abreviatura text
);
CREATE TABLE tipo_matriz (id_tipo serial PRIMARY KEY, nombre text NOT NULL, orden int NOT NULL, valor_visualizacion int NOT NULL);
CREATE TABLE tema (
    id_tema serial PRIMARY KEY,
    id_pais int NOT NULL REFERENCES pais,
    id_tipo_matriz int NOT NULL REFERENCES tipo_matriz,
    nombre text NOT NULL,
    orden int NOT NULL,
    eliminado boolean NOT NULL DEFAULT false
);
CREATE TABLE norma_base (
    id_norma_base serial PRIMARY KEY,
    id_pais int NOT NULL REFERENCES pais,
    id_tipo_norma int NOT NULL REFERENCES tipo_norma,
    id_organismo int REFERENCES organismo,
    id_alcance int NOT NULL REFERENCES alcance,
    id_region int REFERENCES region,
    id_provincia int REFERENCES provincia,
    id_municipio int REFERENCES municipio,
    id_tema int NOT NULL REFERENCES tema,
    nombre text NOT NULL,
    descripcion text,
    archivo int NOT NULL DEFAULT 0
);
CREATE TABLE obligacion_base (
    id_obligacion serial PRIMARY KEY,
    id_norma_base int NOT NULL REFERENCES norma_base,
    id_tipo_ob int NOT NULL DEFAULT 1,
    obligacion text NOT NULL
);

-- Usuarios y sus datos. id_usuario es el id del cliente en facturación (WHMCS).
CREATE TABLE usuario (
    uuid text PRIMARY KEY,
    id_usuario text UNIQUE,
    user_id text,
    email text,
    nombres text,
    apellido text,
    de_baja boolean NOT NULL DEFAULT false
);
CREATE TABLE usuario_pais (
    id_usuario_pais serial PRIMARY KEY,
    id_usuario text NOT NULL,
    id_pais int NOT NULL REFERENCES pais,
    de_baja boolean NOT NULL DEFAULT false,
    UNIQUE (id_usuario, id_pais)
);
CREATE TABLE empresa (
    id_empresa serial PRIMARY KEY,
    id_usuario_pais int NOT NULL REFERENCES usuario_pais,
    nombre text NOT NULL,
    logo text NOT NULL DEFAULT '',
    eliminado boolean NOT NULL DEFAULT false
);
CREATE TABLE planta (
    id_planta serial PRIMARY KEY,
    id_empresa int NOT NULL REFERENCES empresa,
    nombre text NOT NULL,
    direccion text NOT NULL,
    eliminado boolean NOT NULL DEFAULT false
);
CREATE TABLE planta_municipio (
    id_planta_municipio serial PRIMARY KEY,
    id_planta int NOT NULL REFERENCES planta,
    id_municipio int NOT NULL REFERENCES municipio,
    UNIQUE (id_planta, id_municipio)
);
CREATE TABLE matriz (
    id_matriz serial PRIMARY KEY,
    id_planta int NOT NULL REFERENCES planta,
    id_tipo_matriz int NOT NULL REFERENCES tipo_matriz,
    fecha_inicio timestamp NOT NULL,
    fecha_cierre timestamp,
    eliminado boolean NOT NULL DEFAULT false
);
CREATE TABLE planta_tema (
    id_planta_tema serial PRIMARY KEY,
    id_planta int NOT NULL REFERENCES planta,
    id_matriz int NOT NULL REFERENCES matriz,
    id_tema int NOT NULL REFERENCES tema,
    eliminado boolean NOT NULL DEFAULT false
);
CREATE TABLE norma_matriz (
    id_norma_matriz serial PRIMARY KEY,
    id_matriz int NOT NULL REFERENCES matriz,
    id_norma_base int NOT NULL REFERENCES norma_base,
    id_tema int NOT NULL REFERENCES tema,
    id_alcance int NOT NULL REFERENCES alcance,
    id_pais int, id_region int, id_provincia int, id_municipio int,
    fecha_alta timestamp NOT NULL DEFAULT now(),
    fecha_baja timestamp
);
CREATE TABLE norma_matriz_obligacion (
    id_norma_matriz int NOT NULL REFERENCES norma_matriz,
    id_obligacion int NOT NULL REFERENCES obligacion_base,
    verificaciones text,
    observaciones text,
    archivo boolean NOT NULL DEFAULT false,
    adjunto text,
    fecha_baja timestamp,
    PRIMARY KEY (id_norma_matriz, id_obligacion)
);
